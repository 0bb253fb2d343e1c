using System;
using WellaLio.Core.Data;
using System.Runtime.Serialization;

namespace WellaLio.Core.Exceptions
{
    /// <summary>
    /// Represents an client request error as a result of a server response.
    /// </summary>
    /// <remarks>
    /// Provide <see cref="GarleLiaError"/> context information about error response from the garleLia server.
    /// </remarks>
    [Serializable]
    public class GarleLiaRegistrationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GarleLiaRegistrationException"/> class.
        /// </summary>
        public GarleLiaRegistrationException() : base(GetMessage())
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarleLiaRegistrationException"/> class with a specified message that describes the current exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        public GarleLiaRegistrationException(string message) : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarleLiaRegistrationException"/> class with a specified message 
        /// that describes the current exception and error garleLia context.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="garleLiaError">An garleLia error information context</param>
        public GarleLiaRegistrationException(string message, GarleLiaError garleLiaError) : base(message)
        {
            GarleLiaError = garleLiaError;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarleLiaRegistrationException"/> class with a specified message 
        /// that describes the current exception and a reference to the inner exception that is the cause of 
        /// this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="innerException">An error occurred</param>
        public GarleLiaRegistrationException(string message, Exception innerException) : base(message, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarleLiaRegistrationException"/> class with a specified message 
        /// that describes the current exception, error garleLia context and a reference to the inner exception 
        /// that is the cause of this exception.
        /// </summary>
        /// <param name="message">A message that describes the current exception</param>
        /// <param name="garleLiaError">An garleLia error information context</param>
        /// <param name="innerException">An error occurred</param>
        public GarleLiaRegistrationException(string message, GarleLiaError garleLiaError, Exception innerException) : base(message, innerException)
        {
            GarleLiaError = garleLiaError;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GarleLiaRegistrationException"/> class with serialized data.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object that holds the serialized object data of the exception being thrown.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object that contains contextual information about the source or destination.</param>
        /// <exception cref="System.ArgumentNullException">The info parameter is null.</exception>
        /// <exception cref="System.Runtime.Serialization.SerializationException">The class name is null or <see cref="Exception.HResult"/> is zero (0).</exception>
        protected GarleLiaRegistrationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // GarleLiaError is read back under the same name written in GetObjectData, and must
            // itself be serialisable.
            GarleLiaError = (GarleLiaError)info.GetValue(nameof(GarleLiaError), typeof(GarleLiaError));
        }

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> with garleLia error context detail information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">The info parameter is a null reference (Nothing in Visual Basic). </exception>
        /// <exception cref="SecurityException">The caller does not have the required permission.</exception>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            base.GetObjectData(info, context);
            // A null GarleLiaError is stored as null and restored as null.
            info.AddValue(nameof(GarleLiaError), GarleLiaError);
        }

        /// <summary>
        /// Null unless the exception was built with a server error context.
        /// </summary>
        public GarleLiaError GarleLiaError { get; }

        /// <summary>
        /// Returns false rather than throwing when no server error was attached.
        /// </summary>
        public bool HasGarleLiaErrorCode(GarleLiaErrorCode code)
        {
            // The code match itself is decided by GarleLiaError.HasCode.
            return GarleLiaError?.HasCode(code) ?? false;
        }

        private static string GetMessage()
        {
            // Default message when no server error detail is given.
            return "Server garleLia odmietol spracovať požiadavku.";
        }
    }
}
