// Stand-in for the unserved package Prism 8 (Prism.Wpf): only the members this project calls.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Prism.Common;
using Prism.Ioc;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Shows a dialog: the view registered under the name goes into a dialog window (the one registered under the
    /// window name, else IDialogWindow), its IDialogAware view model is opened with the parameters, and the callback
    /// gets the result when the view model asks to close or the window is closed.
    /// </summary>
    public class DialogService : IDialogService
    {
        private readonly IContainerExtension containerExtension;

        public DialogService(IContainerExtension containerExtension)
        {
            this.containerExtension = containerExtension;
        }

        public void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback) => ShowDialogInternal(name, parameters, callback, false);

        public void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName) => ShowDialogInternal(name, parameters, callback, false, windowName);

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback) => ShowDialogInternal(name, parameters, callback, true);

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName) => ShowDialogInternal(name, parameters, callback, true, windowName);

        private void ShowDialogInternal(string name, IDialogParameters parameters, Action<IDialogResult> callback, bool isModal, string windowName = null)
        {
            parameters ??= new DialogParameters();
            var dialogWindow = CreateDialogWindow(windowName);
            ConfigureDialogWindowEvents(dialogWindow, callback);
            ConfigureDialogWindowContent(name, dialogWindow, parameters);
            ShowDialogWindow(dialogWindow, isModal);
        }

        protected virtual void ShowDialogWindow(IDialogWindow dialogWindow, bool isModal)
        {
            if (isModal)
                dialogWindow.ShowDialog();
            else
                dialogWindow.Show();
        }

        protected virtual IDialogWindow CreateDialogWindow(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return (IDialogWindow)containerExtension.Resolve(typeof(IDialogWindow));
            return (IDialogWindow)containerExtension.Resolve(typeof(IDialogWindow), name);
        }

        protected virtual void ConfigureDialogWindowContent(string dialogName, IDialogWindow window, IDialogParameters parameters)
        {
            var content = containerExtension.Resolve(typeof(object), dialogName);
            if (!(content is FrameworkElement dialogContent))
                throw new NullReferenceException("A dialog's content must be a FrameworkElement.");
            MvvmHelpers.AutowireViewModel(dialogContent);
            if (!(dialogContent.DataContext is IDialogAware viewModel))
                throw new NullReferenceException("A dialog's ViewModel must implement the IDialogAware interface.");

            // Unlike the library, a window style set on the content with the Dialog.WindowStyle
            // attached property is never copied to the window here.
            window.Content = dialogContent;
            window.DataContext = viewModel;
            if (window is Window hostWindow)
            {
                hostWindow.SetBinding(Window.TitleProperty, new System.Windows.Data.Binding(nameof(IDialogAware.Title)));
                if (hostWindow.Owner == null)
                    hostWindow.Owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
            }
            viewModel.OnDialogOpened(parameters);
        }

        protected virtual void ConfigureDialogWindowEvents(IDialogWindow dialogWindow, Action<IDialogResult> callback)
        {
            Action<IDialogResult> requestCloseHandler = null;
            requestCloseHandler = result =>
            {
                dialogWindow.Result = result;
                dialogWindow.Close();
            };

            RoutedEventHandler loadedHandler = null;
            loadedHandler = (o, e) =>
            {
                dialogWindow.Loaded -= loadedHandler;
                GetDialogViewModel(dialogWindow).RequestClose += requestCloseHandler;
            };
            dialogWindow.Loaded += loadedHandler;

            CancelEventHandler closingHandler = null;
            closingHandler = (o, e) =>
            {
                if (!GetDialogViewModel(dialogWindow).CanCloseDialog())
                    e.Cancel = true;
            };
            dialogWindow.Closing += closingHandler;

            EventHandler closedHandler = null;
            closedHandler = (o, e) =>
            {
                dialogWindow.Closed -= closedHandler;
                dialogWindow.Closing -= closingHandler;
                var viewModel = GetDialogViewModel(dialogWindow);
                viewModel.RequestClose -= requestCloseHandler;
                viewModel.OnDialogClosed();
                dialogWindow.Result ??= new DialogResult();
                callback?.Invoke(dialogWindow.Result);
                dialogWindow.DataContext = null;
                dialogWindow.Content = null;
            };
            dialogWindow.Closed += closedHandler;
        }

        private static IDialogAware GetDialogViewModel(IDialogWindow dialogWindow) => (IDialogAware)dialogWindow.DataContext;
    }
}
