/*
 * Returns a ChangePasswordDto and a cancel flag from navigation.
 */
namespace PrilaVik.Mobile.Core.ViewModels
{
    public class ChangePasswordResult
    {
        public bool IsCanceled { get; set; }
        public PrilaVik.Mobile.API.Models.ChangePasswordDto Password { get; set; }
    }
}
