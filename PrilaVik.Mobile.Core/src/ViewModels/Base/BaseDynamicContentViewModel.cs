/*
 * Builds a page from content-managed widget data: LoadData fetches the layout for PageContentType
 * from the content configuration service, and SetupLayoutPageContentManagement turns each widget
 * into a view model, initializes them together and publishes them through DataSource for the views
 * to bind. Initialize runs the first load with forced widget loading, and ViewAppearing reloads on
 * each later appearance once that first load has finished. Widget view models are cached per
 * instance by widget Id, so reloads reuse the same objects. Subclasses pick the page through
 * PageContentType and can narrow the accepted widget types through SupportedTopLevelWidgetTypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Models.ContentManagement.Pages;
using PrilaVik.Mobile.API.Models.ContentManagement.Widgets;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Widgets;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    /// <summary>
    /// Generic base for dynamic content pages; the two classes below fix TResult and then
    /// TParameter to the default types so subclasses can choose the arity they need.
    /// </summary>
    public class BaseDynamicContentViewModel<TParameter, TResult> : ViewModelBase<TParameter, TResult>
        where TParameter : class
        where TResult : class
    {
        bool? isAuthenticated;

        /// <summary>
        /// Set only after the first load in Initialize completes, and ViewAppearing checks it so
        /// reloads wait for that load. It becomes true even when that load failed, because LoadData
        /// reports failure through DoesDataLoadingFailed instead of throwing.
        /// </summary>
        protected bool isInitialized = false;

        protected readonly ILocatorService locatorService;
        protected readonly IContentConfigurationService contentConfigurationService;
        protected readonly IAuthenticationService authenticationService;
        /// <summary>
        /// Keyed by widget Id and never cleared here, so one view model instance follows a widget
        /// across reloads for the life of this page view model.
        /// </summary>
        readonly Dictionary<string, WidgetViewModel> widgetViewModelsCache = new Dictionary<string, WidgetViewModel>();

        /// <summary>
        /// Overrides can set this to true; nothing in the project reads it.
        /// </summary>
        protected virtual bool ShouldHandleQuickOrderQuickAction => false;

        /// <summary>
        /// While this is null, LoadData returns at once, so a subclass must override it for the
        /// page to load anything.
        /// </summary>
        protected virtual ContentType? PageContentType => null;
        
        /// <summary>
        /// Null accepts every widget type TopLevelViewModelForWidget handles; a list restricts it.
        /// For example, a list holding only ActionsWidget makes a carousel widget return null, so
        /// it is dropped from the page.
        /// </summary>
        protected virtual List<Type> SupportedTopLevelWidgetTypes => null;

        MvxObservableCollection<WidgetViewModel> dataSource = new MvxObservableCollection<WidgetViewModel>();
        public virtual MvxObservableCollection<WidgetViewModel> DataSource
        {
            get { return dataSource; }
            // The whole collection is swapped rather than edited in place, and the property change
            // tells bound views to rebind to the new instance.
            set { dataSource = value; RaisePropertyChanged(() => DataSource); }
        }

        protected readonly IMvxMessenger messenger;
        /// <summary>
        /// Services shared with ViewModelBase go to the base constructor; the four used for content
        /// loading are kept in fields here.
        /// </summary>
        public BaseDynamicContentViewModel(IWebsiteService websiteService, IAppConfigurationService appConfigurationService, ITrackingService trackingService, IClientService clientService, IDeviceService deviceService, INetworkService networkService, IPlatformService platformService, IMvxNavigationService navigationService, ILocalStorageService localStorageService, IContentConfigurationService contentConfigurationService, ILocatorService locatorService, IAuthenticationService authenticationService, IMvxMessenger messenger)
            : base(websiteService, appConfigurationService, trackingService, clientService, deviceService, networkService, platformService, navigationService, localStorageService)
        {
            this.locatorService = locatorService;
            this.contentConfigurationService = contentConfigurationService;
            this.authenticationService = authenticationService;
            this.messenger = messenger;
        }

        /// <summary>
        /// Clears isInitialized first so a ViewAppearing during this load does not start a second
        /// one. The first load forces widget content loading, and IsLoading is cleared in finally
        /// even if an exception escapes.
        /// </summary>
        public async override Task Initialize()
        {
            isInitialized = false;

            IsLoading = true;
            try
            {
                await LoadData(true, true);

                isInitialized = true;
            }
            finally
            {
                IsLoading = false;
            }
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Fire-and-forget reload with default arguments, so widget view models get
            // ShouldForceLoadData false; LoadData's own catch turns failures into
            // DoesDataLoadingFailed.
            if (isInitialized)
                _ = LoadData();
        }

        protected override void ReloadLocalization()
        {
            base.ReloadLocalization();
        }

        /// <summary>
        /// Returns early, clearing IsLoading, when SkipLoad is set or no page type is given.
        /// Otherwise it refreshes online status, fetches and persists the live layout for the page
        /// type, then builds the widgets from it.
        /// </summary>
        protected virtual async Task LoadData(bool forceLoadWidgetContent = false, bool useCacheForLiveData = true, ContentMode? newContentMode = null)
        {
            if (SkipLoad || (!PageContentType.HasValue))
            {
                IsLoading = false;
                return;
            }

            try
            {
                RefreshOnlineStatus();

                var pageContentManagement = await contentConfigurationService.LoadAndPersistLiveContentManagement(PageContentType.Value);

                await SetupLayoutPageContentManagement(pageContentManagement, forceLoadWidgetContent);
            }

            catch (Exception ex)
            {
                // Failures are tracked and shown as a failed load rather than rethrown, so callers
                // such as Initialize and ViewAppearing see no exception.
                trackingService.TrackException(ex);
                DoesDataLoadingFailed = true;
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Resets the failure flag, then treats a null layout, a null widget list or one with no
        /// Widget entries as a failed load and stops. Any exception from a widget's Initialize
        /// propagates out of this method to LoadData's catch.
        /// </summary>
        protected async Task SetupLayoutPageContentManagement(PageContentManagement pageContentManagement, bool forceLoad = false)
        {
            DoesDataLoadingFailed = false;
            if (pageContentManagement == null || pageContentManagement.Widgets == null || (!pageContentManagement.Widgets.OfType<Widget>().Any()))
            {
                IsLoading = false;
                DoesDataLoadingFailed = true;
                IsOffline = IsOffline;
                return;
            }

            // Set before any widget loads, so the title stays even if a widget initialization
            // later fails.
            Title = pageContentManagement?.PageInformation?.Title.Localized();

            // Cached in a field; nothing in the project reads it back.
            isAuthenticated = await authenticationService.IsAuthenticatedAsync();

            var viewModelForWidgetsData = new List<WidgetViewModel>();
            // OfType ignores entries that are not Widget, and widgets for which
            // TopLevelViewModelForWidget returns null are skipped, so they never reach DataSource.
            foreach (var widget in pageContentManagement?.Widgets?.OfType<Widget>()?.ToList() ?? new List<Widget>())
            {
                var widgetViewModel = TopLevelViewModelForWidget(widget);
                if (widgetViewModel != null)
                {
                    widgetViewModel.ShouldForceLoadData = forceLoad;
                    viewModelForWidgetsData.Add(widgetViewModel);
                }
            }

            // All widget view models initialize in parallel, and the empty-actions filter and
            // DataSource swap below run only after every one finishes. Filtered actions view
            // models stay in the cache. DataSource is replaced only when the filtered list differs
            // element by element under default equality, so a reload that yields the same cached
            // instances in the same order leaves the bound collection and its views untouched.
            await Task.WhenAll(viewModelForWidgetsData.Select(vm => vm.Initialize()));

            // ensure we only create active actionswidget
            viewModelForWidgetsData.RemoveAll(vm => vm is ActionsWidgetViewModel actionComponent && (actionComponent.ActionsSectionList == null || actionComponent.ActionsSectionList.Count == 0));

            // this sets the views in motion
            if (DataSource == null)
                DataSource = new MvxObservableCollection<WidgetViewModel>(viewModelForWidgetsData);
            else if (!DataSource.SequenceEqual(viewModelForWidgetsData))
                DataSource = new MvxObservableCollection<WidgetViewModel>(viewModelForWidgetsData);
        }

        /// <summary>
        /// Returns the view model for one widget, or null to drop it. Only ActionsWidget gets a new
        /// view model when its Id is not cached; carousel, product carousel and search history
        /// widgets are returned only when a cached entry for their Id exists, and any other widget
        /// type yields null.
        /// </summary>
        protected virtual WidgetViewModel TopLevelViewModelForWidget(Widget widget)
        {
            WidgetViewModel widgetViewModel = null;

            if (widget is CarouselWidget carouselWidget)
            {
                if ((SupportedTopLevelWidgetTypes == null || SupportedTopLevelWidgetTypes.Contains(typeof(CarouselWidget))) && widgetViewModelsCache.ContainsKey(carouselWidget.Id))
                    widgetViewModel = widgetViewModelsCache[carouselWidget.Id];
            }
            else if (widget is ProductCarouselWidget productCarouselWidget)
            {
                if ((SupportedTopLevelWidgetTypes == null || SupportedTopLevelWidgetTypes.Contains(typeof(ProductCarouselWidget))) && widgetViewModelsCache.ContainsKey(productCarouselWidget.Id))
                    widgetViewModel = widgetViewModelsCache[productCarouselWidget.Id];
            }
            else if (widget is ActionsWidget actionsWidget)
            {
                if (SupportedTopLevelWidgetTypes == null || SupportedTopLevelWidgetTypes.Contains(typeof(ActionsWidget)))
                {
                    // Each reload assigns the latest widget data to the reused view model. If two
                    // actions widgets on one page share an Id, both map to the same instance and
                    // the later widget's data wins.
                    if (widgetViewModelsCache.ContainsKey(actionsWidget.Id))
                    {
                        widgetViewModel = widgetViewModelsCache[actionsWidget.Id];
                    }
                    else
                    {
                        widgetViewModel = locatorService.Construct<ActionsWidgetViewModel>();
                        // Dictionary.Add throws on a null Id, which LoadData's catch then reports
                        // as a failed load.
                        widgetViewModelsCache.Add(actionsWidget.Id, widgetViewModel);
                    }
                    ((ActionsWidgetViewModel)widgetViewModel).Widget = actionsWidget;
                }
            }
            else if(widget is SearchHistoryWidget searchHistoryWidget)
            {
                if ((SupportedTopLevelWidgetTypes == null || SupportedTopLevelWidgetTypes.Contains(typeof(SearchHistoryWidget))) && widgetViewModelsCache.ContainsKey(searchHistoryWidget.Id))
                    widgetViewModel = widgetViewModelsCache[searchHistoryWidget.Id];
            }

            return widgetViewModel;
        }
    }

    /// <summary>
    /// Fixes TResult to DefaultResult; the constructor only forwards its services.
    /// </summary>
    public class BaseDynamicContentViewModel<TParameter> : BaseDynamicContentViewModel<TParameter, DefaultResult>
        where TParameter : class
    {
        public BaseDynamicContentViewModel(IWebsiteService websiteService, IAppConfigurationService appConfigurationService, ITrackingService trackingService, IClientService clientService, IDeviceService deviceService, INetworkService networkService, IPlatformService platformService, IMvxNavigationService navigationService, ILocalStorageService localStorageService, IContentConfigurationService contentConfigurationService, ILocatorService locatorService, IAuthenticationService authenticationService, IMvxMessenger messenger)
            : base(websiteService, appConfigurationService, trackingService, clientService, deviceService, networkService, platformService, navigationService, localStorageService, contentConfigurationService, locatorService, authenticationService, messenger)
        {
        }
    }

    /// <summary>
    /// Fixes TParameter to DefaultParameter as well, giving a non-generic base; the constructor
    /// only forwards its services.
    /// </summary>
    public class BaseDynamicContentViewModel : BaseDynamicContentViewModel<DefaultParameter>
    {
        public BaseDynamicContentViewModel(IWebsiteService websiteService, IAppConfigurationService appConfigurationService, ITrackingService trackingService, IClientService clientService, IDeviceService deviceService, INetworkService networkService, IPlatformService platformService, IMvxNavigationService navigationService, ILocalStorageService localStorageService, IContentConfigurationService contentConfigurationService, ILocatorService locatorService, IAuthenticationService authenticationService, IMvxMessenger messenger)
            : base(websiteService, appConfigurationService, trackingService, clientService, deviceService, networkService, platformService, navigationService, localStorageService, contentConfigurationService, locatorService, authenticationService, messenger)
        {
        }
    }
}
