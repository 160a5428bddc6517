namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// Finds a customer by Account, which may be the user name, the mobile number or the e-mail.
    /// </summary>
    public class CustomerByMobileQueryParameters
    {
        public string Account { get; set; }
    }
}
