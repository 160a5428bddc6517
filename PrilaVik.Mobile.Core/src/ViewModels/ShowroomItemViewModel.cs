/*
 * Item view model for one showroom row: Prepare stores the showroom and copies its name and code
 * into the bound display properties, each assignment raising a change notification.
 */
using PrilaVik.Mobile.API.Models;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class ShowroomItemViewModel : MvxViewModel<ShowroomDto>
	{
		private ShowroomDto showroom;
		public ShowroomDto Showroom
		{
			get => showroom;
			set
			{
				showroom = value;
				RaisePropertyChanged(() => Showroom);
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

		public string codeDisplay;
		public string CodeDisplay
		{
			get => codeDisplay;
			set
            {
                codeDisplay = value;
                RaisePropertyChanged(() => CodeDisplay);
            }
		}

        public override void Prepare(ShowroomDto item)
        {
            Showroom = item;

            // A null showroom leaves both display fields at their earlier values.
            if (Showroom != null)
            {
                NameDisplay = Showroom.Name;
                CodeDisplay = Showroom.Code;
            }
        }
    }
}
