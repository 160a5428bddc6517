using System.Collections.Generic;

namespace PrilaVik.Mobile.API.Models
{
    /// <summary>
    /// One page of a collection and where it stands in the whole.
    /// </summary>
    public class PagedResult<T>
    {
        public List<T> Items { get; set; }
        public Pagination Pagination { get; set; }
    }

    public class GetCardResult : PagedResult<CardDto> { }

    public class GetCategoryResult : PagedResult<CategoryDto> { }

    public class GetPromotionResult : PagedResult<PromotionDto> { }

    public class GetServiceResult : PagedResult<ServiceDto> { }

    public class GetShowroomResult : PagedResult<ShowroomDto> { }

    public class GetOrderResult : PagedResult<OrderDto> { }

    public class GetProductResult : PagedResult<ProductDto> { }
}
