using System;

namespace CyroRex.mPOS.Core.Exceptions
{
    /// <summary>
    /// Unable to perform operation on fiscal system.
    /// </summary>
    /// <seealso cref="Exception" />
    public class FiscalException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FiscalException"/> class.
        /// </summary>
        public FiscalException() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FiscalException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public FiscalException(string message)
            : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FiscalException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The inner exception.</param>
        public FiscalException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
