/*
 * Builds a sort menu with one entry per group title among the sort orders, each entry pairing a
 * primary order with at most one opposite order. Both constructors build Items through
 * GetDisplayOptions, which also records the entry for the current order. Select and the Selected
 * setter route through SelectSort, which raises SortSelected, stores the new order and replaces
 * Items with a fresh list.
 */
using PrilaVik.Mobile.API.Services.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;


namespace PrilaVik.Mobile.Core.Helpers
{
    public class SortToolMenu<T> : IToolMenu where T : struct
    {
        private readonly List<T> sortOrders;
        private IToolMenuItem currentDisplayOption;

        public event SortSelectEventHandler<T> SortSelected;

        public Action OnDismissHandler { get; set; }

        public SortToolMenu(T selectedSortOrder)
        {
            // Takes every value of enum T; Items[0] is read when no entry matched the selected
            // order, so there must be at least one order.
            sortOrders = Enum.GetValues(typeof(T)).Cast<T>().ToList();
            CurrentSortOrder = selectedSortOrder;
            Items = GetDisplayOptions(sortOrders, selectedSortOrder);
            // GetDisplayOptions has set the entry holding the selected order when one matched;
            // otherwise the first entry is used.
            currentDisplayOption = currentDisplayOption ?? Items[0];
        }

        public SortToolMenu(List<T> sortOrders, T selectedSortOrder)
        {
            this.sortOrders = sortOrders;
            CurrentSortOrder = selectedSortOrder;
            Items = GetDisplayOptions(this.sortOrders, selectedSortOrder);
            currentDisplayOption = currentDisplayOption ?? Items[0];
        }

        public T? CurrentSortOrder { get; protected set;}

        public string Title { get; set; }

        public IList<IToolMenuItem> Items { get; set; }

        public IToolMenuItem Selected
        {
            get
            {
                return currentDisplayOption;
            }
            set
            {
                // Items that are not DisplayOption<T> are ignored.
                SelectSort(value as DisplayOption<T>);
            }
        }

        public void Select(int index)
        {
            if (index < 0 || index >= Items.Count)
            {
                return;
            }

            var displayOption = Items[index] as DisplayOption<T>;
            SelectSort(displayOption);
        }

        private void SelectSort(DisplayOption<T> displayOption)
        {
            if (displayOption == null)
            {
                return;
            }

            if (displayOption.SortOrder == null)
            {
                return;
            }

            // Picking the entry whose order is current toggles to its opposite: with current A and
            // an entry holding A and B, the result is B; the rebuilt entry then holds B and A, so
            // picking it again gives A.
            T? newSortOrder = CurrentSortOrder.Equals(displayOption.SortOrder) ? displayOption.OppositeSortOrder : displayOption.SortOrder;

            displayOption.IsSelected = true;
            // Subscribers are told before CurrentSortOrder and Items change, and receive null when
            // the entry has no opposite order.
            SortSelected?.Invoke(this, newSortOrder);

            // Selected still points at the previously current entry here, because only the rebuild
            // below replaces currentDisplayOption.
            if (Selected != null)
            {
                Selected.IsSelected = false;
            }

            // A null result leaves the current order unchanged.
            if (newSortOrder != null)
            {
                CurrentSortOrder = newSortOrder;
            }

            if (CurrentSortOrder != null)
            {
                // The rebuild also points currentDisplayOption at the entry that holds the new
                // order.
                Items = GetDisplayOptions(sortOrders, CurrentSortOrder.Value);
            }
        }

        private List<IToolMenuItem> GetDisplayOptions(List<T> availableSortOrders, T selectedSortOrder)
        {
            // One entry is made for each distinct group title taken from the sort order
            // attributes.
            var groupTitles = availableSortOrders.Select(SortOrderAttribute.GetSortOrderGroupTitle<T>).Distinct().ToList();

            var displayOptions = new List<IToolMenuItem>();

            foreach (var groupTitle in groupTitles)
            {
                var displayOption = new DisplayOption<T>
                {
                    Title = groupTitle,
                    IsSelected = false
                };

                var sortOrders = availableSortOrders.Where(o => SortOrderAttribute.GetSortOrderGroupTitle(o).Equals(groupTitle)).ToList();
                
                foreach (var sortOrder in sortOrders)
                {
                    // The selected order becomes the entry's primary order, and its own title
                    // replaces the group title.
                    if (sortOrder.Equals(selectedSortOrder))
                    {
                        displayOption.Title = SortOrderAttribute.GetSortOrderTitle(sortOrder);
                        displayOption.IsSelected = true;
                        displayOption.SortOrder = sortOrder;
                        currentDisplayOption = displayOption;
                        break;
                    }
                }

                // Uses the group's first order as primary when none was selected, then takes the
                // first different order as the opposite, so a group with more than two orders
                // exposes only two.
                foreach (var sortOrder in sortOrders)
                {
                    if (displayOption.SortOrder == null)
                    {
                        displayOption.SortOrder = sortOrder;
                        continue;
                    }

                    if (displayOption.SortOrder.Equals(sortOrder))
                    {
                        continue;
                    }

                    displayOption.OppositeSortOrder = sortOrder;
                    break;
                }

                displayOptions.Add(displayOption);
            }

            return displayOptions;
        }
    }
}
