using System;

namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// Checks Code against the verification code that GetVerifyCode sent under KeyID.
    /// </summary>
    public class CheckValidRandomCodeQueryParameters
    {
        public Guid KeyID { get; set; }
        public string Code { get; set; }
    }
}
