/*
 * Widget kinds; WidgetConverter maps each value to its own Widget subclass.
 */
namespace PrilaVik.Mobile.API.Models.ContentManagement.Widgets
{
    public enum PageWidgetType
    {
        Carousel,
        ProductCarousel,
        Actions,
        SearchHistory
    }
}
