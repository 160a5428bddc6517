/*
 * Wraps one product for a list row and exposes its name and remaining quantity as bound strings,
 * which Prepare fills once from the DTO.
 */
using System.Linq.Expressions;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;
using PrilaVik.Mobile.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.Core.Helpers;

namespace PrilaVik.Mobile.Core.ViewModels {
    public class ProductItemViewModel : MvxViewModel<ProductDto> {
        private ProductDto product;
        /// <summary>
        /// Writing these public fields directly skips the change notification that the matching
        /// properties raise.
        /// </summary>
        public string nameDisplay;
        public string quantityDisplay;

        public ProductDto Product {
            get => product;
            set {
                product = value;
                RaisePropertyChanged(() => Product);
            }
        }

        public string NameDisplay {
            get => nameDisplay;
            set {
                nameDisplay = value;
                RaisePropertyChanged(() => NameDisplay);
            }
        }
        public string QuantityDisplay {
            get => quantityDisplay;
            set {
                quantityDisplay = value;
                RaisePropertyChanged(() => QuantityDisplay);
            }
        }

        /// <summary>
        /// A null item is stored as Product, and the display strings keep their earlier values.
        /// </summary>
        public override void Prepare(ProductDto item) {
            this.Product = item;
            if(Product != null) {
                this.NameDisplay = Product.Name;
                // "#,##0" groups thousands, so 12345 becomes "12,345" with the current culture's
                // separator, and a Remain of 0 becomes "0".
                this.QuantityDisplay = $"{Product.Remain:#,##0}";
            }
        }
    }
}
