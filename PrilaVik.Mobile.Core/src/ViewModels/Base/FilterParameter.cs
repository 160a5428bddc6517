/*
 * Carries no data; only a parameterless constructor is declared.
 */
namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class FilterParameter
    {
        public FilterParameter()
        {
        }
    }
}
