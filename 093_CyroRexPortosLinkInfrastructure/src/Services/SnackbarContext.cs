/*
 * Snackbar payloads: a required message and an optional titled action with a handler. Implicit
 * conversions let strings stand in for contexts. WithFileOpenAction builds a context whose action
 * starts a process on a file path.
 */
using System;
using System.Diagnostics;

namespace CyroRex.Portos.Link.Infrastructure.Services
{
    public class SnackbarAction
    {
        public SnackbarAction(string title, Action handler)
        {
            // The title and the handler are both required; a title made only of whitespace counts
            // as invalid.
            if (string.IsNullOrWhiteSpace(title))
            {
                throw new ArgumentException("Invalid snackbar action name.", nameof(title));
            }

            Title = title;
            Handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        public string Title { get; }

        public Action Handler { get; }
    }

    public sealed class SnackbarContext
    {
        public SnackbarContext(string message, SnackbarAction action = null)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                throw new ArgumentException("Invalid snackbar message.", nameof(message));
            }

            Message = message;
            Action = action;
        }

        /// <summary>
        /// A bare string becomes a context with no action and still goes through the message check.
        /// </summary>
        public static implicit operator SnackbarContext(string message) => new SnackbarContext(message);

        /// <summary>
        /// Converting back reads Message, so the context itself must not be null.
        /// </summary>
        public static implicit operator string(SnackbarContext s) => s.Message;

        public string Message { get; }

        public SnackbarAction Action { get; }

        public static SnackbarContext WithFileOpenAction(string title, string filePath, string actionName = "OTVORIŤ")
        {
            // The path is only captured here and is used when the action runs. The title becomes
            // the message, so it must not be blank, and neither may actionName.
            var action = new SnackbarAction(actionName, () =>
            {
                Process.Start(filePath);
            });

            return new SnackbarContext(title, action);
        }
    }
}
