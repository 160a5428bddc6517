/*
 * Holds a ChangePasswordDto in one settable property, as a parameter object.
 */
using PrilaVik.Mobile.API.Models;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class ForgotPasswordParameter
    {
        public ChangePasswordDto Password { get; set; }
    }
}
