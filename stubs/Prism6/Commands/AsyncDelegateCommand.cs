// Stand-in for the unserved package Prism 6 (Prism.Core): only the members this project calls.
using System;
using System.Threading.Tasks;

namespace Prism.Commands
{
    /// <summary>A command whose handler is asynchronous; executing it awaits the handler.</summary>
    public class AsyncDelegateCommand : DelegateCommandBase
    {
        private readonly Func<Task> executeMethod;
        private readonly Func<bool> canExecuteMethod;

        protected AsyncDelegateCommand(Func<Task> executeMethod, Func<bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this.canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public static AsyncDelegateCommand FromAsyncHandler(Func<Task> executeMethod) => new AsyncDelegateCommand(executeMethod, () => true);

        public static AsyncDelegateCommand FromAsyncHandler(Func<Task> executeMethod, Func<bool> canExecuteMethod) => new AsyncDelegateCommand(executeMethod, canExecuteMethod);

        public Task Execute() => executeMethod();

        public bool CanExecute() => canExecuteMethod();

        protected override async void Execute(object parameter) => await Execute();

        protected override bool CanExecute(object parameter) => CanExecute();
    }

    /// <summary>An asynchronous command that takes a parameter of type T.</summary>
    public class AsyncDelegateCommand<T> : DelegateCommandBase
    {
        private readonly Func<T, Task> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;

        protected AsyncDelegateCommand(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this.canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public static AsyncDelegateCommand<T> FromAsyncHandler(Func<T, Task> executeMethod) => new AsyncDelegateCommand<T>(executeMethod, _ => true);

        public static AsyncDelegateCommand<T> FromAsyncHandler(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod) => new AsyncDelegateCommand<T>(executeMethod, canExecuteMethod);

        public Task Execute(T parameter) => executeMethod(parameter);

        public bool CanExecute(T parameter) => canExecuteMethod(parameter);

        protected override async void Execute(object parameter) => await Execute((T)parameter);

        protected override bool CanExecute(object parameter) => CanExecute(parameter is T value ? value : default);
    }
}
