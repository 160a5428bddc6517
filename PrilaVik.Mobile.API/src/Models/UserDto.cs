using System;

namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// The user sent to register (with Password) or to save a customer's details (with CusId).
    /// </summary>
    public class UserDto
    {
        public Guid CusId { get; set; }
        public string CusName { get; set; }
        public string Address { get; set; }
        public string Sex { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string Password { get; set; }
    }
}
