using System;
using System.Runtime.Serialization;

namespace WellaLio
{
    /// <summary>
    /// The exception that is thrown when the storage cannot be verified.
    /// </summary>
    [Serializable]
    public sealed class StorageVerificationException : Exception
    {
        /// <summary>
        /// Used whenever the message is null, empty or whitespace, including a message passed to
        /// the message constructors.
        /// </summary>
        private const String DefaultMessage = "Zistené použitie neverifikovaného úložiska.";

        /// <summary>
        /// Initializes a new instance a <see cref="StorageVerificationException"/> class.
        /// </summary>
        public StorageVerificationException()
            : this(DefaultMessage)
        {
        }

        /// <summary>
        /// Initializes a new instance a <see cref="StorageVerificationException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public StorageVerificationException(String? message)
            : this(message, null)
        {
        }

        /// <summary>
        /// Initializes a new instance a <see cref="StorageVerificationException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or <see langword="null"/> if no inner exception is specified.</param>
        public StorageVerificationException(String? message, Exception? innerException)
            : base(String.IsNullOrWhiteSpace(message) ? DefaultMessage : message, innerException)
        {
        }

        /// <summary>
        /// Needed to deserialize this [Serializable] type; private because the class is sealed.
        /// </summary>
        private StorageVerificationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
