using System;


namespace CyroRex.mPOS.API.Infrastructure.Extensions
{
    /// <summary>
    ///     DateTime extension methods.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Gets the elapsed time in seconds since Jan 1, 1970 (UTC) until the date.
        /// </summary>
        /// <param name="self">
        /// The <see cref="DateTime"/>.
        /// </param>
        /// <returns>The number of seconds elapsed since the Unix epoch.</returns>
        public static long ToUnixTimeSeconds(this DateTime self)
        {
            // Kind matters here. Local and Unspecified values are treated as local time and their
            // offset is subtracted, while Utc values are used as they are.
            return new DateTimeOffset(self).ToUnixTimeSeconds();
        }
    }
}
