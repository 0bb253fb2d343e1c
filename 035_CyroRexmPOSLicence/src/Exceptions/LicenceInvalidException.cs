/*
 * Represents an invalid licence. Constructors without a message use Resources.InvalidLicence. It
 * adds no state of its own, so serialization relies entirely on the base class.
 */
using CyroRex.mPOS.Core.Models;
using System;
using System.Runtime.Serialization;


namespace CyroRex.mPOS.Licence.Exceptions
{
    [Serializable]
    public class LicenceInvalidException : LicenceException
    {
        public LicenceInvalidException()
            : this(Resources.InvalidLicence)
        { }

        public LicenceInvalidException(ProductLicence licence)
            : this(licence, Resources.InvalidLicence)
        { }

        public LicenceInvalidException(string message)
            : base(message)
        { }

        public LicenceInvalidException(ProductLicence licence, string message)
            : base(message)
        { }

        public LicenceInvalidException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected LicenceInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
