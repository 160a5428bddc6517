/*
 * Wraps one card for a list cell. Prepare takes the card and derives the cell's name, price and
 * formatted price from it.
 */
using PrilaVik.Mobile.API.Models;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels
{
	public class CardItemViewModel : MvxViewModel<CardDto>
    {
		private CardDto card;
		public CardDto Card
		{
			get { return card; }
			set
			{
				card = value;
				RaisePropertyChanged(() => Card);
			}
		}

		public string nameDisplay;
		public string NameDisplay
		{
			get { return nameDisplay; }
			set
			{
				nameDisplay = value;
				RaisePropertyChanged(() => NameDisplay);
			}
		}

		public string priceDisplay;
		public string PriceDisplay
		{
			get { return priceDisplay; }
			set
			{
				priceDisplay = value;
				RaisePropertyChanged(() => PriceDisplay);
			}
		}

		public decimal? price;
		public decimal? Price
		{
			get { return price; }
			set
			{
				price = value;
				RaisePropertyChanged(() => Price);
			}
		}

		public override void Prepare(CardDto item)
		{
			Card = item;

			// A null item sets Card to null but leaves the earlier display values in place.
			if (Card != null)
			{
				NameDisplay = Card.VoucherCode;
				Price = Card.Value;
				// NumberFormatString turns 1234 into 1,234. A null Value gives an empty string
				// through the null-conditional, and zero also gives an empty string because of the
				// format.
				PriceDisplay = Card.Value?.ToString(CoreConstants.NumberFormatString) ?? string.Empty;
			}
		}
	}
}
