namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// A customer's voucher; Value is its amount, null when the voucher has none.
    /// </summary>
    public class CardDto
    {
        public string VoucherCode { get; set; }
        public decimal? Value { get; set; }
    }
}
