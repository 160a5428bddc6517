/*
 * Describes one selectable filter value; SelectFilter reads its Id and IsSelected.
 */
using PrilaVik.Mobile.Core.Services.Constants;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class FilterValueViewModel
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public bool IsSelected { get; set; }
        public FacetType FacetType { get; set; }
    }
}
