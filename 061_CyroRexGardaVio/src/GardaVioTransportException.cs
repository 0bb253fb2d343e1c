/*
 * Marks failures in talking to the device, as opposed to errors the device reports. Its
 * constructors are internal, so only this assembly raises it, while the protected serialization
 * constructor supports the Serializable attribute.
 */
using System;
using System.Runtime.Serialization;

namespace CyroRex.GardaVio {
    [Serializable]
    public class GardaVioTransportException : GardaVioException {

        internal GardaVioTransportException() { }

        internal GardaVioTransportException(string message)
            : base(message) { }

        internal GardaVioTransportException(string message, Exception innerException)
            : base(message, innerException) { }

        protected GardaVioTransportException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext) { }

    }

}
