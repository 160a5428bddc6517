/*
 * Defines ascending and descending sort order, plus a generic event handler that passes an
 * optional struct value.
 */
namespace PrilaVik.Mobile.Core.Helpers
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }

    public delegate void SortSelectEventHandler<T>(object sender, T? e)
        where T : struct;
}
