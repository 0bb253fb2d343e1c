/*
 * Exception for failed licence activation; it is serializable and sits under LicenceException, so
 * callers can catch every licence error at once.
 */
using System;
using System.Runtime.Serialization;

namespace CyroRex.mPOS.Licence.Exceptions
{
    [Serializable]
    public class LicenceActivationException : LicenceException
    {
        public LicenceActivationException()
        {
        }

        /// <summary>
        /// Copies the inner exception's message, so a null argument throws a NullReferenceException
        /// before the base constructor runs.
        /// </summary>
        public LicenceActivationException(System.Exception innerException) : base(innerException.Message, innerException)
        {
        }

        public LicenceActivationException(String message)
            : base(message)
        {
        }

        public LicenceActivationException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Needed so the [Serializable] type can be rebuilt from serialized data.
        /// </summary>
        protected LicenceActivationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
