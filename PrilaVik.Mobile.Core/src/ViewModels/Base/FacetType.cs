/*
 * Lists the facet kinds: attribute value, brand, product line or category.
 */
namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public enum FacetType
    {
        AttributeValueFacet,
        BrandFacet,
        ProductLineFacet,
        CategoryFacet
    }
}
