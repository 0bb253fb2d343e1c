// Stand-in for the unserved package MaterialDesignThemes: only the members this project uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>Queues short messages for the snackbars bound to it.</summary>
    public interface ISnackbarMessageQueue
    {
        void Enqueue(object content);

        void Enqueue(object content, object actionContent, Action actionHandler);
    }

    /// <summary>
    /// Shows its messages one after another, each for a while, in the first loaded snackbar that has this queue;
    /// a message with an action shows a button that runs the action and dismisses the message.
    /// </summary>
    public class SnackbarMessageQueue : ISnackbarMessageQueue, IDisposable
    {
        private readonly TimeSpan messageDuration;
        private readonly LinkedList<SnackbarMessage> pending = new LinkedList<SnackbarMessage>();
        private readonly List<Snackbar> snackbars = new List<Snackbar>();
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
        private SnackbarMessage showing;
        private bool isDisposed;

        public SnackbarMessageQueue()
            : this(TimeSpan.FromSeconds(3))
        {
        }

        public SnackbarMessageQueue(TimeSpan messageDuration)
        {
            this.messageDuration = messageDuration;
        }

        /// <summary>When true, a message equal (content and action) to one that waits is not queued again.</summary>
        public bool DiscardDuplicates { get; set; }

        public void Enqueue(object content) => Enqueue(content, null, null);

        public void Enqueue(object content, object actionContent, Action actionHandler)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content));
            var message = new SnackbarMessage(content, actionContent, actionHandler);
            lock (pending)
            {
                if (DiscardDuplicates && pending.Any(m => m.IsDuplicateOf(message)))
                    return;
                pending.AddLast(message);
            }
            dispatcher.BeginInvoke(new Action(ShowNext));
        }

        public void Dispose()
        {
            isDisposed = true;
            lock (pending)
                pending.Clear();
        }

        internal void Pair(Snackbar snackbar)
        {
            snackbars.Add(snackbar);
            ShowNext();
        }

        internal void Unpair(Snackbar snackbar) => snackbars.Remove(snackbar);

        internal void Dismiss(SnackbarMessage message)
        {
            if (showing != message)
                return;
            showing = null;
            foreach (var snackbar in snackbars)
                snackbar.Hide(message);
            ShowNext();
        }

        private void ShowNext()
        {
            if (isDisposed || showing != null)
                return;
            var snackbar = snackbars.FirstOrDefault(s => s.IsLoaded);
            if (snackbar == null)
                return;
            lock (pending)
            {
                if (pending.Count == 0)
                    return;
                showing = pending.First.Value;
                pending.RemoveFirst();
            }
            var message = showing;
            snackbar.Show(message, () => Dismiss(message));
            _ = DismissLaterAsync(message);
        }

        private async Task DismissLaterAsync(SnackbarMessage message)
        {
            await Task.Delay(messageDuration);
            await dispatcher.InvokeAsync(() => Dismiss(message));
        }
    }

    internal sealed class SnackbarMessage
    {
        public SnackbarMessage(object content, object actionContent, Action actionHandler)
        {
            Content = content;
            ActionContent = actionContent;
            ActionHandler = actionHandler;
        }

        public object Content { get; }

        public object ActionContent { get; }

        public Action ActionHandler { get; }

        public bool IsDuplicateOf(SnackbarMessage other)
            => Equals(Content, other.Content) && Equals(ActionContent, other.ActionContent);
    }

    /// <summary>Shows the messages of its queue.</summary>
    public class Snackbar : ContentControl
    {
        public static readonly DependencyProperty MessageQueueProperty = DependencyProperty.Register(
            nameof(MessageQueue), typeof(SnackbarMessageQueue), typeof(Snackbar), new PropertyMetadata(null, OnMessageQueueChanged));

        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            nameof(IsActive), typeof(bool), typeof(Snackbar), new PropertyMetadata(false, (d, e) => ((Snackbar)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        private SnackbarMessage message;

        public Snackbar()
        {
            Visibility = Visibility.Collapsed;
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Bottom;
            Loaded += (s, e) => MessageQueue?.Pair(this);
            Unloaded += (s, e) => MessageQueue?.Unpair(this);
        }

        public SnackbarMessageQueue MessageQueue
        {
            get => (SnackbarMessageQueue)GetValue(MessageQueueProperty);
            set => SetValue(MessageQueueProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        internal void Show(SnackbarMessage snackbarMessage, Action dismiss)
        {
            message = snackbarMessage;
            var panel = new DockPanel();
            if (snackbarMessage.ActionContent != null)
            {
                var button = new Button { Content = snackbarMessage.ActionContent, Margin = new Thickness(16, 0, 0, 0) };
                button.Click += (s, e) =>
                {
                    dismiss();
                    snackbarMessage.ActionHandler?.Invoke();
                };
                DockPanel.SetDock(button, Dock.Right);
                panel.Children.Add(button);
            }
            panel.Children.Add(new ContentPresenter { Content = snackbarMessage.Content, VerticalAlignment = VerticalAlignment.Center });
            Content = panel;
            IsActive = true;
        }

        internal void Hide(SnackbarMessage snackbarMessage)
        {
            if (message != snackbarMessage)
                return;
            message = null;
            IsActive = false;
            Content = null;
        }

        private static void OnMessageQueueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var snackbar = (Snackbar)d;
            (e.OldValue as SnackbarMessageQueue)?.Unpair(snackbar);
            if (snackbar.IsLoaded)
                (e.NewValue as SnackbarMessageQueue)?.Pair(snackbar);
        }
    }
}
