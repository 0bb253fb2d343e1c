using System;
using System.Runtime.Serialization;

namespace WellaLio
{
    /// <summary>
    /// Exception that is thrown by the garleLia considering the application license.
    /// </summary>
    [Serializable]
    public class LicenseException : Exception
    {
        /// <summary>
        /// Initializes a new instance a <see cref="LicenseException"/> class.
        /// </summary>
        public LicenseException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance a <see cref="LicenseException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public LicenseException(String? message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance a <see cref="LicenseException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or <see langword="null"/> if no inner exception is specified.</param>
        public LicenseException(String? message, Exception? innerException)
            : base(message, innerException)
        {
        }

        // This constructor is needed for serialization.
        /// <summary>
        /// Initializes a new instance of <see cref="LicenseException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected LicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
