using System;
using System.Runtime.Serialization;

namespace WellaLio.Core.Exceptions
{
    /// <summary>
    /// Represents an error about identity colide a exchanged message or others.
    /// </summary>
    [Serializable]
    public class IdentityException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IdentityException"/> class.
        /// </summary>
        public IdentityException()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentityException"/> class with a specified message that describes the current exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        public IdentityException(string message) : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentityException"/> class with a specified message 
        /// that describes the current exception and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="innerException">An error occurred</param>
        public IdentityException(string message, Exception innerException) : base(message, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentityException"/> class with serialized data.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object that holds the serialized object data of the exception being thrown.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object that contains contextual information about the source or destination.</param>
        /// <exception cref="System.ArgumentNullException">The info parameter is <see langword="null"/>.</exception>
        /// <exception cref="System.Runtime.Serialization.SerializationException">The class name is <see langword="null"/> or <see cref="Exception.HResult"/> is zero (0).</exception>
        protected IdentityException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> object what error code context detail with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">The info parameter is a null reference (Nothing in Visual Basic). </exception>
        /// <exception cref="SecurityException">The caller does not have the required permission.</exception>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // No extra state, so this only passes through to the base, and its serialised form is
            // the plain exception's.
            base.GetObjectData(info, context);
        }
    }
}
