/*
 * Flattens an exception chain into its messages, outermost first, following InnerException until
 * null, and joins them into one string.
 */
namespace CyroRex.Expose.Net.Client;

internal static class ExceptionExtensions
{
    public static IEnumerable<string> GetMessages(this Exception self)
    {
        Exception? exception = self;

        while (exception is not null)
        {
            yield return exception.Message;
            exception = exception.InnerException;
        }
    }

    internal static string GetMessagesAsString(this Exception self, string separator = ". ")
    {
        var query = self.GetMessages();

        if (separator.Length > 0)
        {
            // Trailing copies of the separator's first character are trimmed so sentences don't
            // double up, e.g. "Send failed." and "Timeout." with ". " join to "Send failed.
            // Timeout".
            query = query.Select(m => m.TrimEnd(separator[0]));
        }

        return string.Join(separator, query);
    }
}
