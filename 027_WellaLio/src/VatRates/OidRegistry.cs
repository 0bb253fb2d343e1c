/*
 * Exposes five read-only Oid values, each built once when the static class is first initialized,
 * from a string returned by Messages.Strings.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace VatRates
{
    /// <summary>
    /// https://www.obj-sys.com/asn1tutorial/node124.html
    /// </summary>
    internal static class OidRegistry
    {
        /// <summary>
        /// Fields are assigned in declaration order when the class is first touched, so
        /// Messages.Strings must be usable by then.
        /// </summary>
        public static readonly Oid FirstOid = new(Messages.Strings.eS());

        public static readonly Oid SecondOid = new(Messages.Strings.es());

        public static readonly Oid ThirdOid = new(Messages.Strings.eT());

        public static readonly Oid FourthOid = new(Messages.Strings.et());

        public static readonly Oid CertificateOids = new(Messages.Strings.eU());
    }
}
