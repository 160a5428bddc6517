/*
 * Holds a cancel flag and a ChangePasswordDto, both settable, as a result object.
 */
using PrilaVik.Mobile.API.Models;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class ForgotPasswordResult
    {
        public bool IsCanceled { get; set; }
        public ChangePasswordDto Password { get; set; }
    }
}
