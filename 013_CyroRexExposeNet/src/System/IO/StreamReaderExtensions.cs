/*
 * Reads one line asynchronously, one character at a time, and honours a cancellation token. It
 * drops every '\r' and stops at '\n' or at the end of the stream. It returns null only when the
 * stream ends before any character is kept; for example, "ab\r\ncd" yields "ab", then "cd", then
 * null.
 */
using System.Text;

namespace System.IO;

internal static class StreamReaderExtensions
{
    public static async Task<string?> ReadLineAsync(this StreamReader self, CancellationToken cancellationToken = default)
    {
        var stringBuilder = new StringBuilder();
        var charBuffer = new char[1];
        var charBufferMemory = new Memory<char>(charBuffer);

        while (true)
        {
            var length = await self.ReadAsync(charBufferMemory, cancellationToken).ConfigureAwait(false);
            if (length is 0 && stringBuilder.Length is 0)
            {
                return null;
            }

            if (length is 0 || charBuffer[0] is '\n')
            {
                break;
            }

            if (charBuffer[0] is '\r')
            {
                continue;
            }

            stringBuilder.Append(charBuffer[0]);
        }

        return stringBuilder.ToString();
    }
}
