using System;

namespace CyroRex.mPOS.Core.Exceptions
{
    /// <summary>
    /// Base exception for <see cref="UnauthenticatedException"/> and <see cref="UnauthorizedException"/>
    /// </summary>
    /// <seealso cref="Exception" />
    public class SecurityException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecurityException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public SecurityException(string message)
            : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SecurityException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The inner exception.</param>
        public SecurityException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
