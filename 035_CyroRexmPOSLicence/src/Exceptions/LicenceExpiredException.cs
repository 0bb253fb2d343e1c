/*
 * Represents an expired licence and can also carry the number of the certificate it concerns.
 * Every public constructor chains into the three-argument one, which is the only place
 * CertificateId is set. Constructors without a message use Resources.LicenceExpired. The protected
 * serialization constructor and GetObjectData read and write the id under the same key, so it is
 * restored after serialization.
 */
using System;
using System.Runtime.Serialization;

namespace CyroRex.mPOS.Licence.Exceptions
{
    [Serializable]
    public class LicenceExpiredException : LicenceException
    {
        public LicenceExpiredException()
            : this(Resources.LicenceExpired)
        { }

        public LicenceExpiredException(uint? certificateId)
            : this(Resources.LicenceExpired, certificateId)
        { }

        /// <summary>
        /// The cast is needed because a bare null would match both the (string?, uint?) and the
        /// (string?, Exception?) overloads, which makes the call ambiguous.
        /// </summary>
        public LicenceExpiredException(string? message)
            : this(message, (uint?)null)
        { }

        public LicenceExpiredException(string? message, uint? certificateId)
            : this(message, certificateId, null)
        { }

        public LicenceExpiredException(string? message, Exception? innerException)
            : this(message, null, innerException)
        { }

        public LicenceExpiredException(uint? certificateId, Exception? innerException)
            : this(Resources.LicenceExpired, certificateId, innerException)
        { }

        public LicenceExpiredException(string? message, uint? certificateId, Exception? innerException)
            : base(message, innerException)
        {
            CertificateId = certificateId;
        }

        protected LicenceExpiredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Must read the same key that GetObjectData writes. A stored null comes back as null.
            CertificateId = (uint?)info.GetValue(nameof(CertificateId), typeof(uint?))!;
        }

        public uint? CertificateId { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            base.GetObjectData(info, context);

            // Added after the base data so the base fields are stored as usual and the id goes
            // alongside them.
            info.AddValue(nameof(CertificateId), CertificateId);
        }
    }
}
