/*
 * The widget made for type Carousel; it carries only Id and Type.
 */
namespace PrilaVik.Mobile.API.Models.ContentManagement.Widgets
{
    public class CarouselWidget : Widget
    {
    }
}
