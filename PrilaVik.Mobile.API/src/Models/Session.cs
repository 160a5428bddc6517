using System;

namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// The signed-in session: the bearer token sent with requests, the refresh token that gets
    /// a new one, and the signed-in user.
    /// </summary>
    public class Session
    {
        public string BearerToken { get; set; }
        public string RefreshToken { get; set; }
        public string UserName { get; set; }
        public Guid CusId { get; set; }
    }
}
