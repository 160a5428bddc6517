// Stand-in for MvvmCross's MvxNotifyTask: a bindable running task whose failure goes to a handler.
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    public sealed class MvxNotifyTask : INotifyPropertyChanged
    {
        private MvxNotifyTask(Task task, Action<Exception> onException)
        {
            Task = task;
            _ = WatchAsync(onException);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Task Task { get; }

        public bool IsCompleted => Task.IsCompleted;

        public bool IsFaulted => Task.IsFaulted;

        /// <summary>
        /// Starts the action; an exception it throws, at once or later, is passed to onException.
        /// </summary>
        public static MvxNotifyTask Create(Func<Task> asyncAction, Action<Exception> onException = null)
        {
            Task task;
            try
            {
                task = asyncAction();
            }
            catch (Exception ex)
            {
                task = Task.FromException(ex);
            }
            return new MvxNotifyTask(task, onException);
        }

        private async Task WatchAsync(Action<Exception> onException)
        {
            try
            {
                await Task;
            }
            catch (Exception ex)
            {
                onException?.Invoke(ex);
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsCompleted)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsFaulted)));
        }
    }
}
