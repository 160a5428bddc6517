using System;

namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// A purchase of the customer: its code, when it was made and its amount.
    /// </summary>
    public class OrderDto
    {
        public string Code { get; set; }
        public DateTime CreatedDate { get; set; }
        public decimal Amount { get; set; }
    }
}
