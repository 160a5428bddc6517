using PrilaVik.Mobile.API.Models.Parameters;

namespace PrilaVik.Mobile.API.Data.Entities
{
    /// <summary>
    /// Asks for a page of the promotions of one Type (see PromotionDto.Type).
    /// </summary>
    public class PromotionQueryParameters : BaseQueryParameters
    {
        public int Type { get; set; }
    }
}
