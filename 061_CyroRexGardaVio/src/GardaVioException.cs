/*
 * Common abstract base for this library's command and transport failures, letting callers catch
 * both with one handler.
 */
using System;
using System.Runtime.Serialization;

namespace CyroRex.GardaVio {

    public abstract class GardaVioException : Exception {

        protected GardaVioException() { }

        protected GardaVioException(string message)
            : base(message) { }

        protected GardaVioException(string message, Exception innerException)
            : base(message, innerException) { }

        /// <summary>
        /// Supports exception deserialization for subclasses.
        /// </summary>
        protected GardaVioException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

    }

}
