/*
 * Tracks the scan outcome; Idle is zero, so an unset ScanState reads as Idle.
 */
namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public enum ScanState
    {
        Idle,
        Success,
        Fail
    }
}
