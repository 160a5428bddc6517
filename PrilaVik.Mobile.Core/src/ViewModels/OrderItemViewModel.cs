/*
 * Holds one order and three display strings for its row. Prepare stores the order it is given and,
 * when that order is not null, fills the code as it stands, the date with
 * CoreConstants.DateFormatString and the amount with CoreConstants.NumberFormatString. Each setter
 * raises its own change notification, so a bound row updates one field at a time.
 */
using PrilaVik.Mobile.API.Models;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels
{
    /// <summary>
    /// A row for one order: its code, its date and its amount as text.
    /// </summary>
    public class OrderItemViewModel : MvxViewModel<OrderDto>
    {
        private OrderDto order;
        public OrderDto Order
        {
            get => order;
            set
            {
                order = value;
                RaisePropertyChanged(() => Order);
            }
        }

        private string codeDisplay;
        public string CodeDisplay
        {
            get => codeDisplay;
            set
            {
                codeDisplay = value;
                RaisePropertyChanged(() => CodeDisplay);
            }
        }

        private string dateDisplay;
        public string DateDisplay
        {
            get => dateDisplay;
            set
            {
                dateDisplay = value;
                RaisePropertyChanged(() => DateDisplay);
            }
        }

        private string amountDisplay;
        public string AmountDisplay
        {
            get => amountDisplay;
            set
            {
                amountDisplay = value;
                RaisePropertyChanged(() => AmountDisplay);
            }
        }

        public override void Prepare(OrderDto item)
        {
            // Order is set and notified before the strings are filled, so a view reacting to Order
            // still sees the earlier strings.
            Order = item;

            // On a null order the three strings keep their earlier values, which are null on a
            // fresh instance.
            if (Order != null)
            {
                CodeDisplay = Order.Code;
                DateDisplay = Order.CreatedDate.ToString(CoreConstants.DateFormatString);
                AmountDisplay = Order.Amount.ToString(CoreConstants.NumberFormatString);
            }
        }
    }
}
