/*
 * Raises keyboard show and hide events and has methods to attach or detach them and to dismiss the
 * keyboard.
 */
using System;

namespace PrilaVik.Mobile.Core.Services.Interfaces
{
    public interface IKeyboardService
    {
        event EventHandler OnKeyboardShow;

        event EventHandler OnKeyboardHide;

        void AttachEvents();

        void DetachEvents();

        void DismissKeyboard();
    }
}
