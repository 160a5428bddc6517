using System;

namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// A customer as the server keeps it; CusCode is shown as the customer's barcode, Amount as
    /// points and Coin as coins.
    /// </summary>
    public class CustomerDto
    {
        public Guid CusId { get; set; }
        public string CusCode { get; set; }
        public string CusName { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string Sex { get; set; }
        public string CardName { get; set; }
        public decimal Amount { get; set; }
        public decimal Coin { get; set; }
    }
}
