using System;

namespace PrilaVik.Mobile.API.Models.Parameters
{
    /// <summary>
    /// Asks for a page of the vouchers of the customer CusId.
    /// </summary>
    public class CardQueryParameters : BaseQueryParameters
    {
        public Guid CusId { get; set; }
    }
}
