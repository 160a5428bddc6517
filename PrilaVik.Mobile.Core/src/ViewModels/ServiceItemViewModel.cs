/*
 * Row model for one service in a list. It keeps the ServiceDto and derives the name and formatted
 * price that the cell binds to.
 */
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class ServiceItemViewModel : MvxViewModel<ServiceDto>
    {
        private ServiceDto service;
        public ServiceDto Service
        {
            get => service;
            set
            {
                service = value;
                RaisePropertyChanged(() => Service);
            }
        }

        public string nameDisplay;
        public string NameDisplay
        {
            get => nameDisplay;
            set
            {
                nameDisplay = value;
                RaisePropertyChanged(() => NameDisplay);
            }
        }

        public string priceDisplay;
        public string PriceDisplay
        {
            get => priceDisplay;
            set
            {
                priceDisplay = value;
                RaisePropertyChanged(() => PriceDisplay);
            }
        }

        /// <summary>
        /// With a null item, Service becomes null while NameDisplay and PriceDisplay keep their
        /// previous values. Otherwise the price is formatted with CoreConstants.NumberFormatString
        /// in the current culture.
        /// </summary>
        public override void Prepare(ServiceDto item)
        {
            Service = item;
            if (Service != null)
            {
                NameDisplay = Service.Name;
                PriceDisplay = Service.Price.ToString(CoreConstants.NumberFormatString) ?? "";
            }
        }
    }
}
