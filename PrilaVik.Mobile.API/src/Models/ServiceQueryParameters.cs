using PrilaVik.Mobile.API.Models.Parameters;

namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// Asks for a page of the services of the category whose Id is Type.
    /// </summary>
    public class ServiceQueryParameters : BaseQueryParameters
    {
        public int Type { get; set; }
    }
}
