using System;
using System.Runtime.Serialization;

namespace WellaLio.Core.Exceptions
{
    /// <summary>
    /// The e-Kasa service could not be reached; callers treat it like a timeout and register offline.
    /// </summary>
    [Serializable]
    public class NetworkException : Exception
    {
        public NetworkException()
        { }

        public NetworkException(string message) : base(message)
        { }

        public NetworkException(string message, Exception innerException) : base(message, innerException)
        { }

        protected NetworkException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
