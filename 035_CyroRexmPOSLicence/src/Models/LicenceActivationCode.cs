/*
 * Builds and reads activation codes. A code is a 19-digit decimal number that is stored as a ulong
 * and written in Crockford Base32. The digits hold the version, the day counts for licence and
 * code expiry, a six-digit signature hash and the device count. Applying a decoded code rebuilds
 * the licence from the request and extends it. It then checks that the licence's own signature
 * hash matches the one in the code, so a code works only for the same certificate, DKPs, modules
 * and device count.
 */
using CrockfordBase32;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Licence.Extensions;
using System;
using System.Linq;

namespace CyroRex.mPOS.Licence.Models
{
    internal sealed class LicenceActivationCode
    {
        /// <summary>
        /// Creates a licence activation code.
        /// </summary>
        /// <param name="licence">Licence to be activated.</param>
        /// <param name="licenceSignatureProvider"></param>
        /// <param name="licenceExpirationDate">Target licence expiration date.</param>
        /// <param name="maxDevicesCount">Target licence maximum devices count.</param>
        /// <param name="activationCodeExpirationDate">Activation code expiration date.</param>
        /// <param name="version">Activation code version (same as licence version).</param>
        /// <returns>Base32 Crocford encoded string.</returns>
        public static String EncodeActivationCode(
            ProductLicence licence,
            ILicenceSignatureProvider licenceSignatureProvider,
            DateTime licenceExpirationDate,
            Byte maxDevicesCount,
            DateTime activationCodeExpirationDate,
            Byte version)
        {
            if (licence == null)
            {
                throw new ArgumentNullException(nameof(licence));
            }

            if (licenceSignatureProvider == null)
            {
                throw new ArgumentNullException(nameof(licenceSignatureProvider));
            }

            // A device count of zero is rejected; counts above 99 would need three digits and fail
            // the length check below.
            if (maxDevicesCount == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxDevicesCount));
            }

            // Only versions 1 to 10 pass; the version is written without padding, so only a single
            // digit keeps the total at 19.
            if (version < 1 || version > 10)
            {
                throw new ArgumentOutOfRangeException(nameof(version));
            }

            UInt32 licenceExpirationDays;
            UInt32 activationCodeExpirationDays;

            try
            {
                // Both dates become day counts from the epoch; each must fit in five digits, which
                // allows at most 99999 days.
                licenceExpirationDays = licenceExpirationDate.GetDaysFromBigBang();
                activationCodeExpirationDays = activationCodeExpirationDate.GetDaysFromBigBang();
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // A date before the epoch is reported with the resource message for an invalid
                // host date and time.
                throw new ArgumentOutOfRangeException(Resources.InvalidHostDateTime, ex);
            }

            //  Format: version                        m[1]              : 1
            //          licence expiration days        m[2]-m[6]         : 5
            //          activation code expiration days m[7]-m[11]       : 5
            //          hash                           m[12]-m[17]       : 6
            //          maxDevices                     m[18]-m[19]       : 2
            //          TOTAL:                                           : 19

            var expirationDaysPart = licenceExpirationDays.ToString("D5");
            var activationDaysPart = activationCodeExpirationDays.ToString("D5");

            // The signature covers certificate id, DKPs, modules and device count of the licence
            // being activated.
            var signature = licenceSignatureProvider.CreateSignature(licence);
            // Reduced to six digits so it fits its slot in the code.
            var hash = signature.GetNumericHash(6);

            var maxDevicesPart = maxDevicesCount.ToString("D2");

            // Example: version 3, days 1000 and 900, hash "123456", 5 devices gives
            // "3010000090012345605".
            var value = $"{version}{expirationDaysPart}{activationDaysPart}{hash}{maxDevicesPart}";

            // Any field longer than its slot makes the string longer than 19 digits, and encoding
            // stops here.
            if (value.Length != 19)
            {
                throw new InvalidOperationException("Unexpected request code length created.");
            }

            // A 19-digit value always fits in a ulong, whose largest value has 20 digits.
            var requestData = UInt64.Parse(value);

            // The single number is encoded in Crockford Base32 for a shorter code that is easier
            // to type.
            return encoder.Encode(requestData, false);
        }

        /// <summary>
        /// Decodes activation code.
        /// </summary>
        /// <param name="activationCode"></param>
        /// <returns></returns>
        public static ILicenceExtensionContext DecodeActivationCode(String activationCode)
        {
            // Empty codes are rejected with the same exception as null.
            if (String.IsNullOrEmpty(activationCode))
            {
                throw new ArgumentNullException(nameof(activationCode));
            }

            String code;

            try
            {
                // Failures of the decoder, as well as the two checks below, are wrapped into one
                // "Invalid code format" exception.
                var decoded = encoder.Decode(activationCode, false);

                if (decoded == null)
                {
                    throw new InvalidOperationException("Code cannot be decoded.");
                }

                // The number is turned back into digits; leading zeros would be lost, so a valid
                // code must start with a non-zero version digit.
                code = decoded.ToString();

                // Only 19-digit numbers are accepted, matching the layout written by
                // EncodeActivationCode.
                if (code.Length != 19)
                {
                    throw new InvalidOperationException("Unexpected code length.");
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Invalid code format", ex);
            }

            // Slices follow the encoder layout: 1 version digit, 5 + 5 day digits, 6 hash digits,
            // 2 device digits.
            var version = Byte.Parse(code.Substring(0, 1));
            var expirationDate = UInt32.Parse(code.Substring(1, 5)).ToDateTimeByDaysFromBigBang();
            var extensionDate = UInt32.Parse(code.Substring(6, 5)).ToDateTimeByDaysFromBigBang();
            // The hash stays a string, so it is compared digit for digit, leading zeros included.
            var signature = code.Substring(11, 6);
            var maxDevicesCount = Byte.Parse(code.Substring(17, 2));

            // The licence expiry day comes first and the code expiry day is passed as the
            // extension expiration date.
            return new LicenceExtensionContext(expirationDate, maxDevicesCount, signature, extensionDate, version);
        }

        /// <summary>
        /// Extends specified licence to a new expiration date, using specified extension activation code.
        /// </summary>
        /// <param name="extensionContext"></param>
        /// <param name="licenceRequest"></param>
        /// <param name="licenceSignatureProvider"></param>
        /// <returns></returns>
        public static ProductLicence ApplyExtensionContext(ILicenceExtensionContext extensionContext, ProductLicenceRequest licenceRequest, ILicenceSignatureProvider licenceSignatureProvider)
        {
            // The request and signature provider are used without their own null checks.
            if (extensionContext == null)
            {
                throw new ArgumentNullException(nameof(extensionContext));
            }

            // The decoded date has unspecified kind, which ToUniversalTime treats as local time;
            // the code stops working from the start of that day.
            if (extensionContext.ExtensionExpirationDate.ToUniversalTime() < DateTime.UtcNow)
            {
                throw new InvalidOperationException("Activation code is expired.");
            }

            // Builds a new licence from the request contents, not from any licence that is already
            // stored.
            var builder = new ProductLicenceBuilder()
                .SetCertificateId(licenceRequest.CertificateId)
                .AddDKP(licenceRequest.DKPs.ToArray())
                .AddModule(licenceRequest.Modules.ToArray())
                .SetMaxDevicesCount(licenceRequest.MaxDevicesCount);

            // Extends from the current UTC time to the decoded licence expiry with the decoded
            // device count.
            builder.Extend(DateTime.UtcNow, extensionContext.LicenceExpirationDate, extensionContext.MaxDevicesCount);

            var newLicence = builder.Build();
            // Hashes the built licence the same way EncodeActivationCode hashed the licence it was
            // given.
            var newSignature = licenceSignatureProvider.CreateSignature(newLicence).GetNumericHash(6);

            // A different hash means the code was issued for other licence contents, so the
            // licence is not returned.
            if (extensionContext.Signature != newSignature)
            {
                throw new InvalidOperationException("Invalid licence signature.");
            }

            return newLicence;
        }

        /// <summary>
        /// One Crockford Base32 encoder shared by all encode and decode calls.
        /// </summary>
        private static readonly CrockfordBase32Encoding encoder = new CrockfordBase32Encoding();
    }

    /// <summary>
    /// Read-only holder for the values decoded from an activation code.
    /// </summary>
    internal sealed class LicenceExtensionContext : ILicenceExtensionContext
    {
        /// <summary>
        /// The expirationDate parameter becomes LicenceExpirationDate; extensionExpirationDate is
        /// the last day the code itself is valid.
        /// </summary>
        public LicenceExtensionContext(DateTime expirationDate, Byte maxDevicesCount, String signature, DateTime extensionExpirationDate, Byte version)
        {
            this.LicenceExpirationDate = expirationDate;
            this.MaxDevicesCount = maxDevicesCount;
            this.Signature = signature;
            this.ExtensionExpirationDate = extensionExpirationDate;
            this.Version = version;
        }

        public DateTime LicenceExpirationDate { get; }

        public DateTime ExtensionExpirationDate { get; }

        public Byte MaxDevicesCount { get; }

        public String Signature { get; }

        public Byte Version { get; }
    }
}
