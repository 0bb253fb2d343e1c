// Stand-in for the unserved package Prism 8 (Prism.Wpf): only the members this project calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Prism.Common;

namespace Prism.Services.Dialogs
{
    public enum ButtonResult
    {
        Abort = 3,
        Cancel = 2,
        Ignore = 5,
        No = 7,
        None = 0,
        OK = 1,
        Retry = 4,
        Yes = 6
    }

    /// <summary>Values handed to a dialog, and back from it.</summary>
    public interface IDialogParameters
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        int Count { get; }

        IEnumerable<string> Keys { get; }

        T GetValue<T>(string key);

        IEnumerable<T> GetValues<T>(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    public class DialogParameters : ParametersBase, IDialogParameters
    {
        public DialogParameters()
        {
        }

        public DialogParameters(string query)
            : base(query)
        {
        }
    }

    /// <summary>What a dialog closed with.</summary>
    public interface IDialogResult
    {
        IDialogParameters Parameters { get; }

        ButtonResult Result { get; }
    }

    public class DialogResult : IDialogResult
    {
        public DialogResult()
        {
        }

        public DialogResult(ButtonResult result)
        {
            Result = result;
        }

        public DialogResult(ButtonResult result, IDialogParameters parameters)
        {
            Result = result;
            Parameters = parameters;
        }

        public IDialogParameters Parameters { get; private set; } = new DialogParameters();

        public ButtonResult Result { get; private set; } = ButtonResult.None;
    }

    /// <summary>The view model of a dialog.</summary>
    public interface IDialogAware
    {
        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);

        string Title { get; }

        event Action<IDialogResult> RequestClose;
    }

    /// <summary>The window that hosts a dialog.</summary>
    public interface IDialogWindow
    {
        object Content { get; set; }

        Window Owner { get; set; }

        object DataContext { get; set; }

        Style Style { get; set; }

        IDialogResult Result { get; set; }

        event RoutedEventHandler Loaded;

        event EventHandler Closed;

        event CancelEventHandler Closing;

        void Close();

        void Show();

        bool? ShowDialog();
    }

    /// <summary>The default dialog window: sized to its content, centred on its owner.</summary>
    public class DialogWindow : Window, IDialogWindow
    {
        public DialogWindow()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public IDialogResult Result { get; set; }
    }

    /// <summary>Shows dialogs registered by name.</summary>
    public interface IDialogService
    {
        void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback);

        void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName);

        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);

        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback, string windowName);
    }
}
