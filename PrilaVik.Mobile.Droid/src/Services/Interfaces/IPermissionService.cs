/*
 * Requests permissions under a request code and reports the outcome through a bool callback.
 */
using System;

namespace PrilaVik.Mobile.Droid.Services.Interfaces
{
    public interface IPermissionService
    {
        void RequestPermission(string[] permission, Action<bool> callback, int code);
    }
}
