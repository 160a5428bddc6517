/*
 * Carries a ChangePasswordDto as a navigation parameter.
 */
namespace PrilaVik.Mobile.Core.ViewModels
{
    public class ChangePasswordParameter
    {
        public PrilaVik.Mobile.API.Models.ChangePasswordDto Password { get; set; }
    }
}
