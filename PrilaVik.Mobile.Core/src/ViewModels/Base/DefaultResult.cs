/*
 * Result object whose only state is IsCancel, false unless set.
 */
namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class DefaultResult
    {
        public bool IsCancel { get; set; }
    }
}
