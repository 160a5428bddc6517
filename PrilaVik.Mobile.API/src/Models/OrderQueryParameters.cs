using System;
using PrilaVik.Mobile.API.Models.Parameters;

namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// Asks for a page of the orders of the customer CusId made from TuNgay to DenNgay; a null
    /// bound leaves that side open.
    /// </summary>
    public class OrderQueryParameters : BaseQueryParameters
    {
        public Guid CusId { get; set; }
        public DateTime? TuNgay { get; set; }
        public DateTime? DenNgay { get; set; }
    }
}
