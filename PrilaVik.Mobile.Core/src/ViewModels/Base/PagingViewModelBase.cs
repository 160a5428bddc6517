/*
 * Loads a server-backed list one page at a time into an observable collection that a view binds
 * to. UpdateModelList replaces the whole list, for a new search or an updated item. AddModelList
 * builds the list on the first page and appends on later pages. Both record the totals from
 * Pagination through SetNumberOfPages. When the view reports the last row appearing through
 * CreateModelAppearingCommand, ModelAppearing advances currentPage and calls the subclass's
 * LoadMore while more pages remain. The two-argument class fixes the result type to DefaultResult.
 */
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.API.Models;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using PrilaVik.Mobile.Core.Services.Interfaces;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public abstract class PagingViewModelBase<TParameter, TModel, TResult> : ViewModelBase<TParameter, TResult>
        where TParameter : class
        where TModel : class
        where TResult : class
    {
        /// <summary>
        /// Starts at DefaultFirstPage (1). Within this class only ModelAppearing advances it, and
        /// AddModelList compares it with DefaultFirstPage to choose between replacing the list and
        /// appending to it.
        /// </summary>
        protected int currentPage = DefaultFirstPage;
        /// <summary>
        /// Taken from the last Pagination. It is 0 when pagination is null, and since CurrentPage
        /// is at least 1, ModelAppearing then never loads another page.
        /// </summary>
        protected int numberOfPages;
        private bool showBottomLoadingSpinner;
        private int hitCount;
        private MvxObservableCollection<TModel> modelList;
        private List<TModel> addRangeModelList;
        private bool noSearchResultsFound;
        protected const int DefaultPageSize = 16;
        protected const int DefaultFirstPage = 1;
        
        public int CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                currentPage = value;
            }
        }

        public bool ShowBottomLoadingSpinner
        {
            get
            {
                return showBottomLoadingSpinner;
            }
            set
            {
                showBottomLoadingSpinner = value;
                RaisePropertyChanged(() => ShowBottomLoadingSpinner);
            }
        }

        public int HitCount
        {
            get
            {
                return hitCount;
            }
            set
            {
                hitCount = value;
                RaisePropertyChanged(() => HitCount);
            }
        }

        /// <summary>
        /// A new collection instance is assigned on every create, so bindings see a changed
        /// ModelList rather than edits to the old one.
        /// </summary>
        public MvxObservableCollection<TModel> ModelList
        {
            get
            {
                return modelList;
            }
            set
            {
                modelList = value;
                RaisePropertyChanged(() => ModelList);
            }
        }
        
        /// <summary>
        /// Holds only the rows from the latest append, with its own change notification, so a view
        /// can react to the added page without rereading all of ModelList.
        /// </summary>
        public List<TModel> AddRangeModelList
        {
            get
            {
                return addRangeModelList;
            }
            
            set
            {
                addRangeModelList = value;
                RaisePropertyChanged(() => AddRangeModelList);
            }
        }
        
        public PagingViewModelBase(
            IWebsiteService websiteService, 
            IAppConfigurationService appConfigurationService,
            ITrackingService trackingService, 
            IClientService clientService, 
            IDeviceService deviceService, 
            INetworkService networkService, IPlatformService platformService, IMvxNavigationService navigationService, ILocalStorageService localStorageService)
            : base(websiteService, appConfigurationService, trackingService, clientService, deviceService,
                networkService, platformService, navigationService, localStorageService)
        {

        }

        /// <summary>
        /// The setter stores value &amp;&amp; !IsOffline. While offline, setting true stores false,
        /// so the empty-results state stays hidden.
        /// </summary>
        public virtual bool NoSearchResultsFound
        {
            get
            {
                return noSearchResultsFound;
            }

            set
            {
                noSearchResultsFound = value && !IsOffline;
                RaisePropertyChanged(() => NoSearchResultsFound);
            }
        }

        /// <summary>
        /// Call this in initial call of ModelList data and when performing a new search
        /// or when updating a list item within the current ModelList
        /// </summary>
        /// <param name="list">List of data from the server</param>
        /// <param name="pagination">Pagination of data from the server</param>
        protected void UpdateModelList(IList<TModel> list, Pagination pagination)
        {
            // handle no data or error getting data (list == null)
            if (list == null || list.Count == 0)
            {
                NoSearchResultsFound = true;
                // Pagination is ignored on this path, so HitCount and numberOfPages keep their
                // previous values.
                CreateModelList(null);
                return;
            }

            NoSearchResultsFound = false;

            CreateModelList(list);
            // Only a non-empty list updates the totals.
            SetNumberOfPages(pagination);
        }

        /// <summary>
        /// Call this when loading additional pages as current page < numberOfPages, when ModelAppearing is called
        /// Must also be called in initial ModelList data if pagination
        /// </summary>
        /// <param name="list">List of data from the server</param>
        /// <param name="pagination">Pagination of data from the server</param>
        protected void AddModelList(IList<TModel> list, Pagination pagination)
        {
            // handle no data or error getting data (list == null)
            if (list == null || list.Count == 0)
            {
                // An empty first page shows the empty-results state; an empty later page keeps
                // the rows already loaded.
                if (CurrentPage == DefaultFirstPage || ModelList == null)
                {
                    NoSearchResultsFound = true;
                    CreateModelList(null);
                }
                return;
            }

            NoSearchResultsFound = false;

            // A null ModelList is also created rather than appended to. Example: CurrentPage 3
            // with 32 rows loaded and a new page of 16 appends to 48 rows, while CurrentPage 1
            // replaces the list with those 16.
            if (CurrentPage == DefaultFirstPage || ModelList == null)
            {
                CreateModelList(list);
            }
            else
            {
                AppendToModelList(list);
            }

            SetNumberOfPages(pagination);
        }

        protected void SetNumberOfPages(Pagination pagination)
        {
            // A null pagination reports 0 hits.
            HitCount = pagination?.TotalItemCount ?? 0;
            numberOfPages = pagination?.NumberOfPages ?? 0;
        }

        /// <summary>
        /// A null list gives an empty collection, never a null ModelList.
        /// </summary>
        protected void CreateModelList(IList<TModel> initialList)
        {
            if (initialList == null)
            {
                ModelList = new MvxObservableCollection<TModel>();
            }
            else
            {
                ModelList = new MvxObservableCollection<TModel>(initialList);
            }
        }

        protected void AppendToModelList(IList<TModel> newList)
        {
            // Create a copy in order to update UI for pagination
            AddRangeModelList = new List<TModel>(newList);
            // Appends in place, so ModelList must not be null here; AddModelList guarantees this
            // before calling.
            ModelList.AddRange(newList);
        }

        protected MvxAsyncCommand<TModel> CreateModelAppearingCommand()
        {
            // The view runs this command with each row's model as it appears, and that drives
            // ModelAppearing.
            return new MvxAsyncCommand<TModel>(ModelAppearing);
        }

        /// <summary>
        /// Attached to command MvxInteraction passed to RepeatingListViewModel
        /// </summary>
        /// <param name="model">(the model to be appearing)</param>
        public virtual async Task ModelAppearing(TModel model)
        {
            // The models are compared by reference, since TModel is a class. Example: with
            // numberOfPages 3 and CurrentPage 1, showing the last row moves to page 2 and calls
            // LoadMore. At page 3 nothing more loads, and nothing loads while IsLoading is true.
            if (!IsLoading && ModelList != null && model == ModelList[System.Math.Max(ModelList.Count - 1, 0)] &&
                CurrentPage < numberOfPages)
            {
                // The page is incremented before LoadMore, so LoadMore reads the page it should
                // fetch from CurrentPage.
                currentPage += 1;
                await LoadMore();
            }
        }

        protected void ClearLoadingSpinners()
        {
            // Setting IsLoading from true to false also sets DataLoaded in the base class.
            IsLoading = false;
            ShowBottomLoadingSpinner = false;
        }

        /// <summary>
        /// Subclasses fetch page CurrentPage here.
        /// </summary>
        protected abstract Task LoadMore();
    }
    
    /// <summary>
    /// Same paging behaviour with the result type fixed to DefaultResult.
    /// </summary>
    public abstract class PagingViewModelBase<TParameter, TModel> : PagingViewModelBase<TParameter, TModel, DefaultResult>
        where TParameter : class
        where TModel : class
    {
        protected PagingViewModelBase(
            IWebsiteService websiteService, 
            IAppConfigurationService appConfigurationService,
            ITrackingService trackingService, 
            IClientService clientService, 
            IDeviceService deviceService, 
            INetworkService networkService, IPlatformService platformService, IMvxNavigationService navigationService, ILocalStorageService localStorageService)
            : base(websiteService, appConfigurationService, trackingService, clientService, deviceService,
                networkService, platformService, navigationService, localStorageService)
        {

        }
    }
}
