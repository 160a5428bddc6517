/*
 * GetCheckValidRandomCode's answer; a failed request gives null instead of this.
 */
namespace PrilaVik.Mobile.API.Models
{
    public class CheckValidRandomCodeResult
    {
        public bool IsValid { get; set; }
    }
}
