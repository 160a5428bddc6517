/*
 * The body ChangePassword posts, and the reply it reads back.
 */
namespace PrilaVik.Mobile.API.Models
{
    public class ChangePasswordDto
    {
        public string Mobile { get; set; }
        public string OriginalPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
