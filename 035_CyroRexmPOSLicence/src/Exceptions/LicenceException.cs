/*
 * Common base for the licence exceptions, so callers can catch all licence errors with one
 * handler; it offers the standard exception constructors, including the one used for
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace CyroRex.mPOS.Licence.Exceptions
{
    [Serializable]
    public class LicenceException : System.Exception
    {
        public LicenceException()
        {
        }

        public LicenceException(String message)
            : base(message)
        {
        }

        public LicenceException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected LicenceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
