/*
 * Settings screen that shows the view model's DataSource as a grouped list. The list goes through
 * the "ListViewGroup" converter into a private adapter, which picks a cell layout per row: group
 * headers, default options, switch options, and fixed-height spacer rows. The toolbar title is
 * bound to the view model.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using PrilaVik.Mobile.Core.ViewModels.Settings;
using PrilaVik.Mobile.Droid.Fragments.Brilanix;
using PrilaVik.Mobile.Droid.Utilities;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace PrilaVik.Mobile.Droid.Fragments.Settings
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mainContent)]
    [Register("SettingsFragment")]
    public class SettingsFragment : BaseBrilanixFragment<SettingsViewModel>
    {
        /// <summary>
        /// Kept in a field so OnViewCreated can bind its ItemsSource after SetupListView creates
        /// it.
        /// </summary>
        SettingsMenuAdapter adapter;

        protected override int FragmentId => Resource.Layout.fragment_options;

        #region Life Cycle
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // This must run before the binding set, because the ItemsSource binding targets the
            // adapter this call creates.
            SetupListView();
            
            var set = this.CreateBindingSet<SettingsFragment, SettingsViewModel>();

            // The converter's output reaches GetBindableView as row data contexts.
            set.Bind(adapter).For(o => o.ItemsSource).To(vm => vm.DataSource).WithConversion("ListViewGroup");

            set.Bind(toolbar).For(v => v.TitleText).To(vm => vm.Title);
            
            set.Apply();
        }
        #endregion

        #region Event Handlers
        void SetupListView()
        {
            var listView = View.FindViewById<MvxListView>(Resource.Id.listView);
            adapter = new SettingsMenuAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);
            listView.Adapter = adapter;
        }
        #endregion

        #region Adapters
        class SettingsMenuAdapter : MvxAdapter
        {
            public SettingsMenuAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
            {
            }

            /// <summary>
            /// The templateId argument is ignored; the layout is chosen from the row data instead.
            /// Option rows bind to the wrapped ViewModel, while header and spacer rows bind to the
            /// wrapper itself.
            /// </summary>
            protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
            {
                if (dataContext is FlatListCellViewModel viewModel)
                {
                    MvxFrameControl result = null;

                    // A non-empty GroupTitle makes the row a header, whatever it wraps.
                    if (string.IsNullOrEmpty(viewModel.GroupTitle))
                    {
                        if (viewModel.ViewModel is DefaultMenuOptionViewModel)
                        {
                            result = (MvxFrameControl)base.GetBindableView(convertView, viewModel.ViewModel, parent, Resource.Layout.cell_default_menu_option);
                        }
                        else if (viewModel.ViewModel is SettingsSwitchItemViewModel)
                        {
                            result = (MvxFrameControl)base.GetBindableView(convertView, viewModel.ViewModel, parent, Resource.Layout.cell_settings_switch_option);
                        }
                        else
                        {
                            result = (MvxFrameControl)base.GetBindableView(convertView, viewModel, parent, Resource.Layout.cell_frame_content_border);
                            // Spacer rows are forced to full width and a height of 16 dp,
                            // converted to pixels.
                            result.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, MeasurementConverter.ConvertDpToPixels(Context, 16));

                            return result;
                        }
                    }
                    else
                    {
                        result = (MvxFrameControl)base.GetBindableView(convertView, viewModel, parent, Resource.Layout.cell_header_menu_option);
                    }

                    return result;
                }

                // Data that is not a FlatListCellViewModel falls back to the border layout, bound
                // to that data, with no size override.
                return base.GetBindableView(convertView, dataContext, parent, Resource.Layout.cell_frame_content_border);
            }
        }
        #endregion
    }
}
