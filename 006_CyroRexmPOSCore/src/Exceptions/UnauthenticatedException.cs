using System;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Exceptions
{
    /// <summary>
    /// Specified operation must be performed by a user.
    /// This user is considered as unauthenticated when calling this operation.
    /// </summary>
    /// <seealso cref="SecurityException" />
    public class UnauthenticatedException : SecurityException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnauthenticatedException"/> class.
        /// </summary>
        public UnauthenticatedException()
            : base(Messages.Unauthenticated) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnauthenticatedException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public UnauthenticatedException(string message)
            : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnauthenticatedException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The inner exception.</param>
        public UnauthenticatedException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
