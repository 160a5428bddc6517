using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    /// <summary>
    /// Base for the screens that list the cells of their view model's Sections, as
    /// CustomerFragment does, with the view model's Title in the toolbar.
    /// </summary>
    public abstract class BaseSectionsFragment<TViewModel> : BaseBrilanixFragment<TViewModel>
        where TViewModel : MvxViewModel
    {
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var adapter = new BaseBrilanixAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);
            view.FindViewById<MvxListView>(Resource.Id.listView).Adapter = adapter;

            var set = this.CreateBindingSet<BaseSectionsFragment<TViewModel>, TViewModel>();
            set.Bind(toolbar).For(v => v.TitleText).To("Title");
            set.Bind(adapter).For(o => o.ItemsSource).To("Sections").WithConversion("ListViewGroup");
            set.Apply();
        }
    }
}
