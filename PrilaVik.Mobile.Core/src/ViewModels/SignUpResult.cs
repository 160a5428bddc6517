/*
 * Sign-up outcome: whether it was canceled, and the user.
 */
using PrilaVik.Mobile.API.Models;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class SignUpResult
    {
        public bool IsCanceled { get; set; }
        public UserDto User { get; set; }
    }
}
