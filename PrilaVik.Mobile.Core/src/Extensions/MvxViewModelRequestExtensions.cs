/*
 * Reads a view model request's presentation values to decide whether the view is presented as a
 * root or in the default way.
 */
using PrilaVik.Mobile.Core.Extensions;
using MvvmCross;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.Extensions
{
    public enum PresentationMode
    {
        Root,
        Default
    }
    public static class MvxViewModelRequestExtensions
    {
        public static PresentationMode GetDesiredPresentationMode(this MvxViewModelRequest request)
        {
            // Root is chosen only when the presenter key exists with exactly the root value; null
            // values, a missing key or any other value give Default.
            if (request.PresentationValues != null
                && request.PresentationValues.ContainsKey(CoreConstants.BundlePresenterKey)
                && request.PresentationValues[CoreConstants.BundlePresenterKey] == CoreConstants.BundlePresenterRootValue)
            {
                return PresentationMode.Root;
            }
            return PresentationMode.Default;
        }
    }
}
