/*
 * Holds one bindable string for barcode display; each set raises a property change for bound
 * views.
 */
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class CustomerInformationsViewModel : MvxViewModel
    {
        private string barcodeDisplay;
        public string BarcodeDisplay {
            get { return barcodeDisplay; }
            set {
                barcodeDisplay = value;
                RaisePropertyChanged(() => BarcodeDisplay);
            }
        }
    }
}
