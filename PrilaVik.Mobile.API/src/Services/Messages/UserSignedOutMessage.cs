using MvvmCross.Plugin.Messenger;

namespace PrilaVik.Mobile.API.Services.Messages
{
    /// <summary>
    /// Published when the user is signed out; IsRefreshTokenExpired tells that the session ran
    /// out rather than that the user chose to sign out.
    /// </summary>
    public class UserSignedOutMessage : MvxMessage
    {
        public UserSignedOutMessage(object sender, bool isRefreshTokenExpired) : base(sender)
        {
            IsRefreshTokenExpired = isRefreshTokenExpired;
        }

        public bool IsRefreshTokenExpired { get; }
    }
}
