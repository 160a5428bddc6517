/*
 * Carries the user handed to the sign-up flow.
 */
using PrilaVik.Mobile.API.Models;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class SignUpParameter
    {
        public UserDto User { get; set; }
    }
}
