namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// Where a page of results stands in the whole list; Page counts from 1.
    /// </summary>
    public class Pagination
    {
        public int Page { get; set; }
        public int PageSize { get; set; }
        public int TotalItemCount { get; set; }
        public int NumberOfPages { get; set; }
    }
}
