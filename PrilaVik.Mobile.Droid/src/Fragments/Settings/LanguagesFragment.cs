/*
 * Language screen shown in the main content area, whose only binding in this class is the toolbar
 * title.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using PrilaVik.Mobile.Core.ViewModels.Settings;
using PrilaVik.Mobile.Droid.Fragments.Brilanix;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace PrilaVik.Mobile.Droid.Fragments.Settings
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mainContent)]
    [Register("LanguagesFragment")]
    public class LanguagesFragment : BaseBrilanixFragment<LanguagesViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_languages;

        #region Life Cycle

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            
            var set = this.CreateBindingSet<LanguagesFragment, LanguagesViewModel>();

            // The toolbar comes from the base fragment and takes its title from the view model's
            // Title.
            set.Bind(toolbar).For(v => v.TitleText).To(vm => vm.Title);
            
            set.Apply();
        }
        #endregion
    }
}
