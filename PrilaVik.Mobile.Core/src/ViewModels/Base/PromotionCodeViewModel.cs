/*
 * Plain name/value pair of strings with no change notification.
 */
namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class PromotionCodeViewModel
	{
		public string Name { get; set; }
		public string Value { get; set; }
	}
}
