using System;

namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// A promotion or notice; Type 1 is a promotion, any other a notification.
    /// </summary>
    public class PromotionDto
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime CreatedDate { get; set; }
        public int Type { get; set; }
    }
}
