/*
 * Holds a single public user name field, a parameter object with no other state or behavior.
 */
using MvvmCross.Navigation;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;

namespace PrilaVik.Mobile.Core.ViewModels.Account
{
    /// <summary>
    /// Parameter view model.
    /// </summary>
    public class ResetPasswordViewModelParameter
    {
        /// <summary>
        /// A plain field, not a property, so assigning it raises no change notification; it stays
        /// null unless set.
        /// </summary>
        public string UserName;
    }
}
