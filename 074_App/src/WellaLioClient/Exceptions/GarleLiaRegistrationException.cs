using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace WellaLioClient.Exceptions
{
    /// <summary>
    /// Represents an exception that occurred during
    /// registration of client certificate using the garleLia specific
    /// registration service.
    /// </summary>
    public class GarleLiaRegistrationException : CommunicationException
    {
        /// <inheritdoc />
        public GarleLiaRegistrationException()
        { }

        /// <inheritdoc />
        public GarleLiaRegistrationException(string message)
            : base(message)
        {
        }

        /// <inheritdoc />
        public GarleLiaRegistrationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <inheritdoc />
        protected GarleLiaRegistrationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
