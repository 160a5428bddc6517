/*
 * Row model for one promotion in the list. It holds the PromotionDto and derives the text and icon
 * file that the cell binds to.
 */
using PrilaVik.Mobile.API.Models;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class PromotionItemViewModel : MvxViewModel<PromotionDto>
    {
        private PromotionDto promotion;
        public PromotionDto Promotion
        {
            get => promotion;
            set
            {
                promotion = value;
                RaisePropertyChanged(() => Promotion);
            }
        }

        public string iconDisplay;
        public string IconDisplay
        {
            get => iconDisplay;
            set
            {
                iconDisplay = value;
                RaisePropertyChanged(() => IconDisplay);
            }
        }

        public string contentDisplay;
        public string ContentDisplay
        {
            get => contentDisplay;
            set
            {
                contentDisplay = value;
                RaisePropertyChanged(() => ContentDisplay);
            }
        }

        /// <summary>
        /// With a null item, Promotion becomes null but ContentDisplay and IconDisplay keep their
        /// earlier values. Otherwise the icon depends on Type: Type 1 gives "present_icon.svg", and
        /// any other value, for example 2, gives "notification_icon.svg".
        /// </summary>
        public override void Prepare(PromotionDto item)
        {
            Promotion = item;
            if (Promotion != null)
            {
                ContentDisplay = Promotion.Content;
                IconDisplay = item.Type.Equals(1) ? "present_icon.svg" : "notification_icon.svg";
            }
        }
    }
}
