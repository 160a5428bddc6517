namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// Site settings; MobilePrimaryColor is a hex RGB string such as "#FF553E".
    /// </summary>
    public class Website
    {
        public string MobilePrimaryColor { get; set; }
    }
}
