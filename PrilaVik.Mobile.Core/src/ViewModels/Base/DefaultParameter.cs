/*
 * An empty parameter type with only a no-argument constructor and no state.
 */
namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class DefaultParameter
    {
        public DefaultParameter()
        {
        }
    }
}
