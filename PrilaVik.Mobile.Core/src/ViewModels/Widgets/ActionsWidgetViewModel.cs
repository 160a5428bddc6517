using System.Linq;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Models.ContentManagement.Widgets;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels.Widgets
{
    /// <summary>
    /// Turns the actions of an ActionsWidget into menu rows. A Navigate row opens the view model
    /// its Target names; a SignOut row hands over to SignOutDelegate.
    /// </summary>
    public class ActionsWidgetViewModel : WidgetViewModel
    {
        /// <summary>
        /// The page that signs the user out when a SignOut action is tapped.
        /// </summary>
        public interface ISignOutable
        {
            Task SignOut();
        }

        private readonly IMvxNavigationService navigationService;

        private MvxObservableCollection<DefaultMenuOptionViewModel> actionsSectionList;

        public ActionsWidget Widget { get; set; }

        public ISignOutable SignOutDelegate { get; set; }

        /// <summary>
        /// Null until Initialize. Navigate actions whose Target names no view model are left out.
        /// </summary>
        public MvxObservableCollection<DefaultMenuOptionViewModel> ActionsSectionList
        {
            get => actionsSectionList;
            set
            {
                actionsSectionList = value;
                RaisePropertyChanged(() => ActionsSectionList);
            }
        }

        public ActionsWidgetViewModel(IMvxNavigationService navigationService)
        {
            this.navigationService = navigationService;
        }

        /// <summary>
        /// Rebuilds the rows on every page load, so their titles follow the current language.
        /// </summary>
        public override Task Initialize()
        {
            var rows = new MvxObservableCollection<DefaultMenuOptionViewModel>();
            foreach (var action in Widget?.Actions ?? Enumerable.Empty<WidgetAction>())
            {
                var command = CreateCommand(action);
                if (command != null)
                {
                    rows.Add(new DefaultMenuOptionViewModel
                    {
                        PrimaryText = action.Title.Localized(),
                        ImagePath = action.Icon,
                        ActionLink = command,
                        ShouldPresentDisclosureIndicator = action.Type == ActionType.Navigate
                    });
                }
            }

            ActionsSectionList = rows;
            return Task.CompletedTask;
        }

        private MvxAsyncCommand CreateCommand(WidgetAction action)
        {
            if (action.Type == ActionType.SignOut)
            {
                return new MvxAsyncCommand(() => SignOutDelegate?.SignOut() ?? Task.CompletedTask);
            }

            var viewModelType = GetType().Assembly.GetTypes().FirstOrDefault(type => type.Name == action.Target && typeof(IMvxViewModel).IsAssignableFrom(type));
            return viewModelType == null ? null : new MvxAsyncCommand(() => navigationService.Navigate(viewModelType));
        }
    }
}
