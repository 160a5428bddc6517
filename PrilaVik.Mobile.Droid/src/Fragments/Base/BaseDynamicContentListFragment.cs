using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Droid.Fragments.Base
{
    /// <summary>
    /// Base for the pages built of widgets, which the list with the id ListViewId shows.
    /// </summary>
    public abstract class BaseDynamicContentListFragment<TViewModel> : BaseFragment<TViewModel>
        where TViewModel : MvxViewModel
    {
        protected override bool HasBackButton => false;

        protected abstract int ListViewId { get; }

        /// <summary>
        /// Found when the view is created; subclasses give it their adapter.
        /// </summary>
        protected MvxListView ListView { get; private set; }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            ListView = view.FindViewById<MvxListView>(ListViewId);
        }
    }
}
