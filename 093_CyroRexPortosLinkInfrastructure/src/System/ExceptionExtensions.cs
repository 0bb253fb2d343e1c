using System.Collections.Generic;

namespace System
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Joins the messages of the exception and of its inner exceptions (all of them for an
        /// AggregateException), one per line, each message once.
        /// </summary>
        public static string FlattenErrorMessageFromInnerExceptions(this Exception exception)
        {
            var messages = new List<string>();
            AddMessages(exception, messages);
            return string.Join(Environment.NewLine, messages);
        }

        private static void AddMessages(Exception exception, List<string> messages)
        {
            if (exception is null)
            {
                return;
            }

            if (!messages.Contains(exception.Message))
            {
                messages.Add(exception.Message);
            }

            if (exception is AggregateException aggregateException)
            {
                foreach (var innerException in aggregateException.InnerExceptions)
                {
                    AddMessages(innerException, messages);
                }
            }
            else
            {
                AddMessages(exception.InnerException, messages);
            }
        }
    }
}
