// Stand-in for the unserved package MaterialDesignThemes: only the members this project uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Hosts its content and, over it, a dialog. Show puts the dialog into the one loaded host and completes with the
    /// parameter of the CloseDialogCommand that closes it.
    /// </summary>
    public class DialogHost : ContentControl
    {
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand();

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(DialogHost), new PropertyMetadata(false));

        public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register(
            nameof(DialogContent), typeof(object), typeof(DialogHost), new PropertyMetadata(null));

        private static readonly List<DialogHost> loadedInstances = new List<DialogHost>();

        private TaskCompletionSource<object> dialogTaskCompletionSource;

        static DialogHost()
        {
            var grid = new FrameworkElementFactory(typeof(Grid));
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(ContentProperty));
            grid.AppendChild(content);
            var overlay = new FrameworkElementFactory(typeof(Border));
            overlay.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)));
            overlay.SetValue(VisibilityProperty, new TemplateBindingExtension(IsOpenProperty) { Converter = new BooleanToVisibilityConverter() });
            var dialog = new FrameworkElementFactory(typeof(ContentPresenter));
            dialog.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(DialogContentProperty));
            dialog.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            dialog.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            overlay.AppendChild(dialog);
            grid.AppendChild(overlay);
            TemplateProperty.OverrideMetadata(typeof(DialogHost), new FrameworkPropertyMetadata(new ControlTemplate(typeof(DialogHost)) { VisualTree = grid }));
        }

        public DialogHost()
        {
            Loaded += (s, e) => loadedInstances.Add(this);
            Unloaded += (s, e) => loadedInstances.Remove(this);
            CommandBindings.Add(new CommandBinding(CloseDialogCommand, (s, e) => Close(e.Parameter), (s, e) => e.CanExecute = IsOpen));
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public object DialogContent
        {
            get => GetValue(DialogContentProperty);
            set => SetValue(DialogContentProperty, value);
        }

        /// <summary>Shows the content as a dialog in the only loaded DialogHost; completes with the close parameter.</summary>
        public static Task<object> Show(object content)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content));
            if (loadedInstances.Count == 0)
                throw new InvalidOperationException("No loaded DialogHost instances.");
            if (loadedInstances.Count > 1)
                throw new InvalidOperationException("Multiple viable DialogHosts. Specify a unique Identifier on each DialogHost, especially where multiple Windows are a concern.");
            return loadedInstances[0].ShowInternal(content);
        }

        private Task<object> ShowInternal(object content)
        {
            if (IsOpen)
                throw new InvalidOperationException("DialogHost is already open.");
            dialogTaskCompletionSource = new TaskCompletionSource<object>();
            DialogContent = content;
            IsOpen = true;
            return dialogTaskCompletionSource.Task;
        }

        private void Close(object parameter)
        {
            if (!IsOpen)
                return;
            IsOpen = false;
            DialogContent = null;
            var completionSource = dialogTaskCompletionSource;
            dialogTaskCompletionSource = null;
            completionSource?.TrySetResult(parameter);
        }
    }
}
