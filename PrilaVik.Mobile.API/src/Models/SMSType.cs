namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// Why a verification code is sent, passed to GetVerifyCode as its int value. The flows for an
    /// existing customer (change password, edit profile) send 1.
    /// </summary>
    public enum SMSType
    {
        Register = 0
    }
}
