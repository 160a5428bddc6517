/*
 * Carries the destination and method type into the code verification screen.
 */
namespace PrilaVik.Mobile.Core.ViewModels
{
    public class CodeVerifyParameter
    {
        public string SendVia { get; set; }
        public int MethodType { get; set; }
    }
}
