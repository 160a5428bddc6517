/*
 * The widget made for type SearchHistory, with only the base Id and Type.
 */
namespace PrilaVik.Mobile.API.Models.ContentManagement.Widgets
{
    public class SearchHistoryWidget : Widget
    {
    }
}
