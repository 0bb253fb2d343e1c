using CrockfordBase32;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Licence.Extensions;
using System;

namespace CyroRex.mPOS.Licence.Models
{
    /// <summary>
    /// Fields of a decoded request code. Signature holds the ten-digit hash as text.
    /// </summary>
    internal sealed class LicenceRequestCodeData
    {
        /// <summary>
        /// Version of code.
        /// </summary>
        public Byte Version { get; set; }

        public UInt32 CertificateId { get; set; }

        public Byte MaxDevicesCount { get; set; }

        public String Signature { get; set; }
    }

    //Format of request code:
    //  VCCCCCCHHHHHHHHHHMM
    //  V is the digit of code version
    //  CCCCCC is digits of cert id
    //  HHHHHHHHHH is numeric hash of request signature, made of
    //      - cert id
    //      - dkp keys (ascending sorted, all together in one string)
    //      - modules (ascending sorted, all together in one string)
    //      - max devices count
    //  MM is max devices count (2 digits)
    //  Number of total digits must be 19.

    internal sealed class LicenceRequestCode
    {
        /// <summary>
        /// Creates a licence request code.
        /// </summary>
        /// <param name="licenceRequest">Licence request to be encoded.</param>
        /// <param name="licenceSignatureProvider"></param>
        /// <param name="version">Request code version.</param>
        /// <returns>Base32 Crocford encoded string.</returns>
        public static String EncodeRequestCode(ProductLicenceRequest licenceRequest, ILicenceSignatureProvider licenceSignatureProvider, Byte version)
        {
            if (licenceRequest == null)
            {
                throw new ArgumentNullException(nameof(licenceRequest));
            }

            if (licenceSignatureProvider == null)
            {
                throw new ArgumentNullException(nameof(licenceSignatureProvider));
            }

            if (licenceRequest == null)
            {
                throw new ArgumentNullException(nameof(licenceRequest));
            }

            if (version < 1 || version > 10)
            {
                throw new ArgumentOutOfRangeException(nameof(version));
            }

            try
            {
                // Only checks that today is not before BIG_BANG; no day count goes into the
                // request code.
                DateTime.Today.GetDaysFromBigBang();
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new InvalidOperationException(Resources.InvalidHostDateTime, ex);
            }

            // Certificate ids above 999999 need more than six digits and fail the length check
            // below.
            var certIdPart = licenceRequest.CertificateId.ToString("D6");

            var signature = licenceSignatureProvider.CreateSignature(licenceRequest);
            // Ten digits here, six in activation codes.
            var hash = signature.GetNumericHash(10);

            var maxDevices = licenceRequest.MaxDevicesCount;
            var maxDevicesPart = maxDevices.ToString("D2");
            // E.g. version 3, cert 000123, hash 6597006597 and devices 05 give
            // "3000123659700659705", 19 digits.
            var value = $"{version}{certIdPart}{hash}{maxDevicesPart}";

            if (value.Length != 19)
            {
                throw new InvalidOperationException("Unexpected request code length created.");
            }

            var requestData = UInt64.Parse(value);

            return encoder.Encode(requestData, false);
        }

        /// <summary>
        /// Decodes request data.
        /// </summary>
        /// <param name="requestCode"></param>
        /// <returns></returns>
        public static LicenceRequestCodeData DecodeRequestCode(String requestCode)
        {
            if (String.IsNullOrEmpty(requestCode))
            {
                throw new ArgumentNullException(nameof(requestCode));
            }

            var decoded = encoder.Decode(requestCode, false);

            if (decoded == null)
            {
                throw new InvalidOperationException("Malformed request code content.");
            }

            var codeString = decoded.ToString();

            // A leading zero is lost in the UInt64, so a code whose first digit was 0 cannot
            // round-trip.
            if (codeString.Length != 19)
            {
                throw new InvalidOperationException("Invalid request code content length.");
            }

            // Any parse failure becomes InvalidOperationException with the cause inside.
            try
            {
                var version = Byte.Parse(codeString.Substring(0, 1));
                var certId = UInt32.Parse(codeString.Substring(1, 6));
                var signature = codeString.Substring(7, 10);
                var maxDevices = Byte.Parse(codeString.Substring(17, 2));

                return new LicenceRequestCodeData
                {
                    CertificateId = certId,
                    MaxDevicesCount = maxDevices,
                    Signature = signature,
                    Version = version
                };
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Invalid request code content.", ex);
            }
        }

        private static readonly CrockfordBase32Encoding encoder = new CrockfordBase32Encoding();
    }
}
