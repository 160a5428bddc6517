/*
 * Holds the shared logic of a filter screen: titled groups of filter values, plus a list of
 * selected value ids that drives them. Subclasses implement LoadFilters to build Filters from
 * AllSelectedFilterValueIds. The base class calls LoadFilters after initialization, after each
 * SelectFilter toggle and after Clear. The id list is the lasting selection state, and Filters is
 * rebuilt from it each time. SaveCommand closes the screen through the navigation service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using MvvmCross.Commands;
using MvvmCross.Localization;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    /// <summary>
    /// Groups filter values under one title. AnyFiltersSelected is computed from Values on every
    /// read, so Values must be assigned before it is read, and an empty list gives false.
    /// </summary>
    public class FilterValueViewModelCollection
    {
        public const int ItemsPerRow = 2;
        public const int CollapsedRows = 3;

        public string Title { get; set; }
        public List<FilterValueViewModel> Values { get; set; }
        public bool ExpandCollapseButtonVisible { get; set; }

        public bool AnyFiltersSelected
        {
            get
            {
                return Values.Any(x => x.IsSelected);
            }
        }
    }

    public abstract class FilterBaseViewModel<TParameter> : ViewModelBase<TParameter> where TParameter : class
    {
        private MvxObservableCollection<FilterValueViewModelCollection> _filters;
        private List<string> _allSelectedFilterValueIds;
        private bool _noFacetsFound;
        private string _noFacetsFoundInfoText;
        private string _resetButtonText;
        private string _doneButtonText;
        private MvxCommand _clearCommand;
        private MvxCommand _saveCommand;

        /// <summary>
        /// Rebuilds Filters from AllSelectedFilterValueIds. It is the single refresh point, awaited
        /// by Initialize, SelectFilter and Clear after they change state.
        /// </summary>
        protected abstract Task LoadFilters();

        public MvxObservableCollection<FilterValueViewModelCollection> Filters { get => _filters; set { _filters = value; RaisePropertyChanged(() => Filters); } }

        /// <summary>
        /// A null backing list is replaced by a new empty one when read, so callers can add or
        /// remove ids without a null check, and assigning null clears the selection. Creating the
        /// list this way raises no change notification.
        /// </summary>
        public virtual List<string> AllSelectedFilterValueIds
        {
            get
            {
                _allSelectedFilterValueIds = _allSelectedFilterValueIds ?? new List<string>();
                return _allSelectedFilterValueIds;
            }
            set
            {
                _allSelectedFilterValueIds = value; RaisePropertyChanged(() => AllSelectedFilterValueIds);
            }
        }
        public bool NoFacetsFound { get => _noFacetsFound; set { _noFacetsFound = value; RaisePropertyChanged(() => NoFacetsFound); } }
        public string NoFacetsFoundInfoText { get => _noFacetsFoundInfoText; set { _noFacetsFoundInfoText = value; RaisePropertyChanged(() => NoFacetsFoundInfoText); } }
        public string ResetButtonText { get => _resetButtonText; set { _resetButtonText = value; RaisePropertyChanged(() => ResetButtonText); } }
        public string DoneButtonText { get => _doneButtonText; set { _doneButtonText = value; RaisePropertyChanged(() => DoneButtonText); } }

        protected FilterBaseViewModel(IWebsiteService websiteService,
                                                 IAppConfigurationService appConfigurationService,
                                                 ITrackingService trackingService,
                                                 IClientService clientService,
                                                 IDeviceService deviceService,
                                                 INetworkService networkService,
                                                 IPlatformService platformService,
                                                 IMvxNavigationService navigationService,
                                                 ILocalStorageService localStorageService)
                        : base(websiteService,
                               appConfigurationService,
                               trackingService,
                               clientService,
                               deviceService,
                               networkService,
                               platformService,
                               navigationService,
                               localStorageService)
        {
        }

        /// <summary>
        /// The base initialization and the localized button texts come first, and loading the
        /// filters comes last, so the screen texts are in place before any subclass logic runs.
        /// </summary>
        public async override Task Initialize()
        {
            await base.Initialize();
            Title = LocalizationConstants.Keyword.Filter.Localized();
            ResetButtonText = LocalizationConstants.Keyword.Reset.Localized();
            DoneButtonText = LocalizationConstants.Keyword.Done.Localized();
            await LoadFilters();
        }

        /// <summary>
        /// Closes this view model through the navigation service. It is virtual so subclasses can
        /// add their own work around the close.
        /// </summary>
        protected virtual void Save()
        {
            navigationService.Close(this);
        }

        /// <summary>
        /// Expects the caller to have already toggled IsSelected. A selected value appends its Id
        /// without checking for an existing entry. The filters are then reloaded so they reflect
        /// the new id list.
        /// </summary>
        public virtual async Task SelectFilter(FilterValueViewModel filterValue)
        {
            if (filterValue.IsSelected)
            {
                AllSelectedFilterValueIds.Add(filterValue.Id);
            }
            else
            {
                // RemoveAll drops every entry equal to the Id, so repeated adds of the same Id are
                // all undone at once.
                AllSelectedFilterValueIds.RemoveAll(u => u == filterValue.Id);
            }

            await LoadFilters();
        }

        /// <summary>
        /// Both commands are created on first access and cached, so bindings always see the same
        /// instance.
        /// </summary>
        public MvxCommand ClearCommand => _clearCommand = _clearCommand ?? new MvxCommand(Clear);
        protected async virtual void Clear()
        {
            AllSelectedFilterValueIds.Clear();
            await LoadFilters();
        }

        public MvxCommand SaveCommand => _saveCommand = _saveCommand ?? new MvxCommand(Save);
    }
}
