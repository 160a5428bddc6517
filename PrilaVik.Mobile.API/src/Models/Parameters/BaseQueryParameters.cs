namespace PrilaVik.Mobile.API.Models.Parameters
{
    /// <summary>
    /// Asks for one page of a collection; Page counts from 1.
    /// </summary>
    public class BaseQueryParameters
    {
        public int Page { get; set; }
        public int PageSize { get; set; }
    }
}
