/*
 * State for a load-failure view: a message and an async retry command, both notifying on set. The
 * command is null until a caller assigns it, so the retry control has nothing to run before then.
 */
using MvvmCross.ViewModels;
using MvvmCross.Commands;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class ErrorLoadingViewModel : MvxViewModel
    {
        string dataLoadingFailMessage;
        MvxAsyncCommand retryCommand;

        public string DataLoadingFailMessage
        {
            get
            {
                return dataLoadingFailMessage;
            }
            set
            {
                dataLoadingFailMessage = value;
                RaisePropertyChanged(() => DataLoadingFailMessage);
            }
        }

        public MvxAsyncCommand RetryCommand
        {
            get
            {
                return retryCommand;
            }
            set
            {
                retryCommand = value;
                RaisePropertyChanged(() => RetryCommand);
            }
        }
    }
}
