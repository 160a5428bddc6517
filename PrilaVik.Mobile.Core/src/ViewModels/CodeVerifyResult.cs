/*
 * Reports back whether code verification was cancelled.
 */
namespace PrilaVik.Mobile.Core.ViewModels
{
    public class CodeVerifyResult
    {
        public bool IsCanceled { get; set; }
    }
}
