using System;
using System.Text;

namespace CyroRex.Portos.API.Core.Helpers
{
    /// <summary>
    /// Specifies HTTP helper utilities class.
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// Charactes with no quoting requirements.
        /// </summary>
        private const string NoQuotingCharacters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-_.~";

        /// <summary>
        /// Charactes with no quoting requirements inside a URI data segment.
        /// </summary>
        private const string NoQuotingPathCharacters = NoQuotingCharacters + "/:";

        /// <summary>
        /// Quotes the data with UrlEncoding.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="isPath">Should we use extra rules for URI data segments.</param>
        /// <returns></returns>
        public static string UrlEncode(string data, bool isPath = false)
        {
            // In path mode, "/" and ":" are left as they are so that segment separators survive.
            // Example: "a/b c" becomes "a/b%20c" in path mode and "a%2Fb%20c" otherwise.
            var notEscapedCharacters = isPath ? NoQuotingPathCharacters : NoQuotingCharacters;
            var encoded = new StringBuilder(data.Length * 2);

            // Encodes each UTF-8 byte on its own. Example: "é" becomes "%C3%A9". A null data
            // string throws.
            foreach (var utf8Byte in Encoding.UTF8.GetBytes(data))
            {
                var symbol = (char)utf8Byte;
                if (notEscapedCharacters.IndexOf(symbol) != -1)
                {
                    encoded.Append(symbol);
                }
                else
                {
                    // X2 gives two uppercase hex digits for every byte, including values below 16.
                    // Example: a line feed becomes "%0A".
                    encoded.Append("%").Append($"{(int)symbol:X2}");
                }
            }
            return encoded.ToString();
        }
    }
}
