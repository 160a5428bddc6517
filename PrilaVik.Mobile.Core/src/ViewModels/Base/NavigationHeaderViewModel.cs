/*
 * Holds the bindable state of a navigation header: title, search text and hint, filter count and
 * badge, toolbar flags, and the commands that owners assign for cancel, overflow, filter, sort,
 * scan, search and menu. Every settable property raises a change notification when assigned.
 * SearchButtonClicked and UpdateSearchText forward user input outward through the two events.
 * ClearSearchText and FocusSearchField work in the other direction: they raise interactions that a
 * bound view subscribes to.
 */
using System;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class NavigationHeaderViewModel : MvxViewModel
    {
        public event EventHandler<string> OnSearchQueryChanged;
        public event EventHandler OnSearchKeyPressed;

        private string _title;
        private string _searchQuery;
        private string _searchHint;
        private int _filtersCount;
        private MvxCommand _cancelCommand;
        private MvxAsyncCommand<object> _overflowCommand;
        private MvxCommand _filterCommand;
        private bool _filteringEnabled;
        private MvxCommand<object> _sortCommand;
        private bool _sortingEnabled;
        private bool _showBadge;
        private IMvxCommand _scanCommand;
        /// <summary>
        /// Created once in the field and exposed only as IMvxInteraction, so a view binds to one
        /// fixed instance for the model's whole life.
        /// </summary>
        private MvxInteraction _clearSearchTextInteraction = new MvxInteraction();
        private MvxAsyncCommand<string> _searchCommand;
        private MvxInteraction _focusSearchFieldInteraction = new MvxInteraction();
        private bool _isStandardToolbar;
        private MvxAsyncCommand<object> _menuCommand;

        public string Title { get => _title; set { _title = value; RaisePropertyChanged(() => Title); } }
        public string SearchQuery { get => _searchQuery; set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); } }
        public string SearchHint { get => _searchHint; set { _searchHint = value; RaisePropertyChanged(() => SearchHint); } }
        public int FiltersCount { get => _filtersCount; set { _filtersCount = value; RaisePropertyChanged(() => FiltersCount); } }
        public MvxCommand CancelCommand { get => _cancelCommand; set { _cancelCommand = value; RaisePropertyChanged(() => CancelCommand); } }
        public MvxAsyncCommand<object> OverflowCommand { get => _overflowCommand; set { _overflowCommand = value; RaisePropertyChanged(() => OverflowCommand); } }
        public MvxCommand FilterCommand { get => _filterCommand; set { _filterCommand = value; RaisePropertyChanged(() => FilterCommand); } }
        public bool FilteringEnabled { get => _filteringEnabled; set { _filteringEnabled = value; RaisePropertyChanged(() => FilteringEnabled); } }
        public MvxCommand<object> SortCommand { get => _sortCommand; set { _sortCommand = value; RaisePropertyChanged(() => SortCommand); } }
        public bool SortingEnabled { get => _sortingEnabled; set { _sortingEnabled = value; RaisePropertyChanged(() => SortingEnabled); } }
        public bool ShowBadge { get => _showBadge; set { _showBadge = value; RaisePropertyChanged(() => ShowBadge); } }
        public IMvxCommand ScanCommand { get => _scanCommand; set { _scanCommand = value; RaisePropertyChanged(() => ScanCommand); } }
        /// <summary>
        /// Read-only and without change notification, because the instance never changes.
        /// </summary>
        public IMvxInteraction ClearSearchTextInteraction => _clearSearchTextInteraction;
        public MvxAsyncCommand<string> SearchCommand { get => _searchCommand; set { _searchCommand = value; RaisePropertyChanged(() => SearchCommand); } }
        public IMvxInteraction FocusSearchFieldInteraction => _focusSearchFieldInteraction;
        public bool IsStandardToolbar { get => _isStandardToolbar; set { _isStandardToolbar = value; RaisePropertyChanged(() => IsStandardToolbar); } }

        /// <summary>
        /// The search hint is localized at construction; an owner can overwrite it afterwards.
        /// </summary>
        public NavigationHeaderViewModel()
        {
            SearchHint = LocalizationConstants.Keyword.Search.Localized();
        }

        /// <summary>
        /// Invoked with null event arguments, so handlers must not rely on them. The
        /// null-conditional call skips the raise when no handler is attached.
        /// </summary>
        public void SearchButtonClicked()
        {
            OnSearchKeyPressed?.Invoke(this, null);
        }

        /// <summary>
        /// The property always changes and notifies bindings, while the event fires only on
        /// request. For example, UpdateSearchText("abc", false) shows "abc" but wakes no
        /// OnSearchQueryChanged subscriber, which allows setting the text from code without
        /// triggering a search.
        /// </summary>
        public void UpdateSearchText(string searchQuery, bool shouldEmitEvent)
        {
            SearchQuery = searchQuery;
            if (shouldEmitEvent)
            {
                OnSearchQueryChanged?.Invoke(this, searchQuery);
            }
        }

        /// <summary>
        /// Only signals the view; SearchQuery keeps its value until the view or a caller updates
        /// it.
        /// </summary>
        public void ClearSearchText()
        {
            _clearSearchTextInteraction.Raise();
        }

        /// <summary>
        /// Like ClearSearchText, this changes no state here and relies on a view having subscribed
        /// to the interaction.
        /// </summary>
        public void FocusSearchField()
        {
            _focusSearchFieldInteraction.Raise();
        }

        public MvxAsyncCommand<object> MenuCommand { get => _menuCommand; set { _menuCommand = value; RaisePropertyChanged(() => MenuCommand); } }
    }
}
