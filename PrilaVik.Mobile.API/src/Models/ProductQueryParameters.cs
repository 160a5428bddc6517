using System;
using PrilaVik.Mobile.API.Models.Parameters;

namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// Asks for a page of the products of the customer CusId.
    /// </summary>
    public class ProductQueryParameters : BaseQueryParameters
    {
        public Guid CusId { get; set; }
    }
}
