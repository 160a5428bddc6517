/*
 * Display model for the single detail cell of a service. Assigning Service recomputes the price
 * and description strings that the cell binds to. The four title properties supply localized field
 * labels.
 */
using PrilaVik.Mobile.API.Data.Entities;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.ViewModels.Base;
using PrilaVik.Mobile.Utils;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class ServiceDetailsItemViewModel : MvxViewModel
    {
        private ServiceDto service;
        public ServiceDto Service
        {
            get => service;
            set
            {
                service = value;
                // Both display strings are computed from the new value before the change
                // notification for Service is raised. The setter reads Service directly, so
                // callers must assign a non-null ServiceDto. A null WebDescription becomes an
                // empty ContentDisplay.
                PriceDisplay = Service.Price.ToString(CoreConstants.NumberFormatString) ?? "";
                ContentDisplay = Service.WebDescription ?? "";
                RaisePropertyChanged(() => Service);
            }
        }

        private string contentDisplay;
        public string ContentDisplay
        {
            get => contentDisplay;
            set
            {
                contentDisplay = value;
                RaisePropertyChanged(() => ContentDisplay);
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
        /// The labels are localized on every read, not cached, so they follow the current language
        /// each time the cell is bound.
        /// </summary>
        public string CodeTitle => LocalizationExtensions.Localized(LocalizationConstants.Keyword.Code);
        public string NameTitle => LocalizationExtensions.Localized(LocalizationConstants.Keyword.Name);
        public string PriceTitle => LocalizationExtensions.Localized(LocalizationConstants.Keyword.Price);
        public string ContentTitle => LocalizationExtensions.Localized(LocalizationConstants.Keyword.Content);
    }
}
