/*
 * Shows service details as sectioned list rows, with each detail's content rendered as HTML in a
 * web view. The fragment creates the adapter, then binds the toolbar title to Title and the
 * adapter's items to Sections through the ListViewGroup converter. The nested adapter builds
 * ServiceDetailsItemViewModel rows itself and passes every other row to BaseBrilanixAdapter.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Plugin.Color.Platforms.Android;

using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.Webkit;

namespace PrilaVik.Mobile.Droid.Fragments.Brilanix
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("ServiceDetailsFragment")]
    public class ServiceDetailsFragment : BaseBrilanixFragment<ServiceDetailsViewModel>
    {
        private ServiceDetailsAdapter adapter;

        protected override int FragmentId => Resource.Layout.page_service_details;


        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // This must come before the binding set, which binds the adapter field. When the list
            // view is missing, that field is null.
            SetupListView();

            var set = this.CreateBindingSet<ServiceDetailsFragment, ServiceDetailsViewModel>();
            set.Bind(toolbar).For(nameof(toolbar.TitleText)).To(vm => vm.Title);
            set.Bind(adapter).For(o => o.ItemsSource).To(vm => vm.Sections).WithConversion("ListViewGroup", null);
            set.Apply();
        }

        protected void SetupListView()
        {
            var listView = View?.FindViewById<MvxListView>(Resource.Id.listView);
            if (listView != null)
            {
                adapter = new ServiceDetailsAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);
                listView.Adapter = adapter;
            }
        }

        /// <summary>
        /// Custom adapter
        /// </summary>
        private class ServiceDetailsAdapter : BaseBrilanixAdapter
        {
            public ServiceDetailsAdapter(Android.Content.Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext) { }

            public override MvxFrameControl GetBindableViewByViewModel(View convertView, ViewGroup parent, FlatListCellViewModel item)
            {
                MvxFrameControl view;
                var serviceDetailsItemViewModel = item.ViewModel as ServiceDetailsItemViewModel;
                if (serviceDetailsItemViewModel != null)
                {
                    // Null is passed in place of convertView, so every detail row inflates a new
                    // view and reloads its HTML when it is shown.
                    view = (MvxFrameControl)GetBindableViewByTemplateId(null, item, parent, Resource.Layout.item_service_details);
                    // Switches the data context from the wrapper item to the inner view model that
                    // the template binds to.
                    view.DataContext = item.ViewModel;

                    var webView = view.FindViewById<WebView>(Resource.Id.content);
                    if (webView != null)
                    {
                        // Null or empty content hides the web view entirely, so the row leaves no
                        // space for it.
                        if (string.IsNullOrEmpty(serviceDetailsItemViewModel.ContentDisplay))
                        {
                            webView.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            webView.Visibility = ViewStates.Visible;
                            // Loads the string as UTF-8 HTML with no base URL and no history URL,
                            // so relative links in the content have no base to resolve against.
                            webView.LoadDataWithBaseURL(null, serviceDetailsItemViewModel.ContentDisplay, "text/html", "UTF-8", null);
                        }
                    }
                }
                else
                {
                    view = base.GetBindableViewByViewModel(convertView, parent, item);
                }
                return view;
            }
        }
    }
}
