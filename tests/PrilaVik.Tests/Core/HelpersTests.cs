/*
 * Checks two core helpers: the sort menu built from an enum whose members carry SortOrder
 * attributes, and the short form of negative numbers.
 */
using System.Linq;
using PrilaVik.Mobile.API.Services.Attributes;
using PrilaVik.Mobile.Core.Helpers;

namespace PrilaVik.Tests.Core
{
    public class HelpersTests
    {
        /// <summary>
        /// Each member's attribute gives a group, a title and a query key, and each group has two
        /// members.
        /// </summary>
        private enum Sort
        {
            [SortOrder("Name", "Name A-Z", "name")] NameAscending,
            [SortOrder("Name", "Name Z-A", "-name")] NameDescending,
            [SortOrder("Date", "Oldest first", "date")] DateAscending,
            [SortOrder("Date", "Newest first", "-date")] DateDescending,
        }

        /// <summary>
        /// The entry holding the chosen order is the selected one, and picking another unmarks it.
        /// </summary>
        [Fact]
        public void SortMenuSelectsTheEntryOfTheChosenOrder()
        {
            // The test expects one entry per group, Name at index 0 and Date at 1, with the Date
            // entry titled after the chosen member.
            var menu = new SortToolMenu<Sort>(Sort.DateDescending);
            var dateEntry = menu.Items[1];
            Assert.Same(dateEntry, menu.Selected);
            Assert.Equal("Newest first", dateEntry.Title);

            // Index 0 is the Name entry, and the test expects its ascending member to become the
            // current order.
            menu.Select(0);

            Assert.False(dateEntry.IsSelected);
            Assert.Equal(Sort.NameAscending, menu.CurrentSortOrder);
        }

        [Fact]
        public void NegativeNumbersAreScaledLikePositiveOnes()
        {
            // Values below a thousand keep their digits, thousands take K and millions M, and the
            // minus sign stays in front.
            Assert.Equal(new[] { "-999", "-5K", "-2M" }, new[] { -999M, -5000M, -2000000M }.Select(DateTimeHelper.GetPrettyNumber));
        }
    }
}
