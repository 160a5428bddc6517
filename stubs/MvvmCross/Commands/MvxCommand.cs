// Stand-in for MvvmCross's commands: MvxCommand, MvxCommand<T>, MvxAsyncCommand, MvxAsyncCommand<T> and their interfaces.
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();
        void Execute();
        bool CanExecute();
    }

    public interface IMvxCommand<T> : ICommand
    {
        void RaiseCanExecuteChanged();
        void Execute(T parameter);
        bool CanExecute(T parameter);
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public interface IMvxAsyncCommand<T> : IMvxCommand<T>
    {
        Task ExecuteAsync(T parameter);
    }

    public abstract class MvxCommandBase
    {
        /// <summary>
        /// Handlers are held strongly here. MvvmCross routes this event through its command helper,
        /// which by default holds them weakly.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// In this stub the event is raised on the calling thread, while MvvmCross can marshal the
        /// raise to the UI thread.
        /// </summary>
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// A parameter of another type, or null, is passed on as default(T).
        /// </summary>
        protected static T Cast<T>(object parameter) => parameter is T value ? value : default(T);
    }

    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute() => canExecute?.Invoke() ?? true;

        public bool CanExecute(object parameter) => CanExecute();

        public void Execute()
        {
            if (CanExecute())
            {
                execute();
            }
        }

        public void Execute(object parameter) => Execute();
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(T parameter) => canExecute?.Invoke(parameter) ?? true;

        public bool CanExecute(object parameter) => CanExecute(Cast<T>(parameter));

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
            {
                execute(parameter);
            }
        }

        public void Execute(object parameter) => Execute(Cast<T>(parameter));
    }

    /// <summary>
    /// Unless concurrent runs are allowed, the command cannot execute while a run is going on.
    /// Execute starts a run without waiting; its failure is only traced, as ExecuteAsync's caller
    /// would otherwise see it.
    /// </summary>
    public abstract class MvxAsyncCommandBase : MvxCommandBase
    {
        private readonly bool allowConcurrentExecutions;
        private int running;

        protected MvxAsyncCommandBase(bool allowConcurrentExecutions)
        {
            this.allowConcurrentExecutions = allowConcurrentExecutions;
        }

        public bool IsRunning => running > 0;

        public bool CanExecute(object parameter) => (allowConcurrentExecutions || !IsRunning) && CanExecuteImpl(parameter);

        public async void Execute(object parameter)
        {
            try
            {
                await ExecuteAsyncImpl(parameter);
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Exception in an async command: {ex}");
            }
        }

        protected abstract bool CanExecuteImpl(object parameter);

        protected abstract Task RunAsync(object parameter);

        protected async Task ExecuteAsyncImpl(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }
            Interlocked.Increment(ref running);
            RaiseCanExecuteChanged();
            try
            {
                await RunAsync(parameter);
            }
            finally
            {
                Interlocked.Decrement(ref running);
                RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// This stub takes no CancellationToken-accepting delegate and has no Cancel, so a running
    /// command cannot be cancelled. MvvmCross async commands offer both.
    /// </summary>
    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<Task> execute;
        private readonly Func<bool> canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute() => CanExecute(null);

        public void Execute() => Execute(null);

        public Task ExecuteAsync(object parameter = null) => ExecuteAsyncImpl(parameter);

        protected override bool CanExecuteImpl(object parameter) => canExecute?.Invoke() ?? true;

        protected override Task RunAsync(object parameter) => execute();
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, Task> execute;
        private readonly Func<T, bool> canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(T parameter) => CanExecute((object)parameter);

        public void Execute(T parameter) => Execute((object)parameter);

        public Task ExecuteAsync(T parameter) => ExecuteAsyncImpl(parameter);

        protected override bool CanExecuteImpl(object parameter) => canExecute?.Invoke(Cast<T>(parameter)) ?? true;

        protected override Task RunAsync(object parameter) => execute(Cast<T>(parameter));
    }
}
