/*
 * Category screen shown in the main content area. It sets up a swipe list with a CategoryAdapter,
 * dismisses the keyboard, and binds the toolbar title. As scrolling changes state, the item at the
 * last visible row is passed to the view model's AppearingCommand.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using PrilaVik.Mobile.Droid.Helpers;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mainContent)]
    [Register("CategoryFragment")]
    public class CategoryFragment : BaseBrilanixFragment<CategoryViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_category;

        #region Life Cycle
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupListView(view);

            // The keyboard is dismissed each time the view is created, so none stays open over the
            // list.
            DismissKeyboard();

            var set = this.CreateBindingSet<CategoryFragment, CategoryViewModel>();

            set.Bind(toolbar).For(v => v.TitleText).To(vm => vm.Title);

            set.Apply();
        }

        #endregion

        #region Event Handlers
        void SetupListView(View view)
        {
            if (view.FindViewById<SwipeToListView>(Resource.Id.listView) is SwipeToListView listView)
            {
                listView.ScrollStateChanged += ListViewOnScrollStateChanged;
                // SelectItemCommand is read once, here. A command the view model assigns later
                // does not reach this adapter.
                var adapter = new CategoryAdapter(Activity, listView, (IMvxAndroidBindingContext)BindingContext)
                {
                    SelectItemCommand = ViewModel?.SelectItemCommand
                };
                listView.Adapter = adapter;
            }
        }

        async void ListViewOnScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
                // This fires on each scroll state change, not once per row. For example, with rows
                // 0 to 9 on screen, item 9 is handed to AppearingCommand.
                var position = View.FindViewById<MvxListView>(Resource.Id.listView).LastVisiblePosition;

                // Skipped when the list or the view model is null, since the lifted comparison is
                // then false. It is also skipped when no row is shown (-1) or the position is past
                // the loaded items.
                if (position >= 0 && position < ViewModel?.ModelList?.Count)
                {
                    await ViewModel?.AppearingCommand?.ExecuteAsync(ViewModel?.ModelList[position]);
                }
        }
        #endregion
    }
}
