/*
 * The widget made for type ProductCarousel, adding nothing to Id and Type.
 */
namespace PrilaVik.Mobile.API.Models.ContentManagement.Widgets
{
    public class ProductCarouselWidget : Widget
    {
    }
}
