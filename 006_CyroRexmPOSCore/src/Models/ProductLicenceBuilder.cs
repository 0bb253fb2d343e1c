/*
 * Fluent builder that gathers licence fields in one mutable ProductLicenceData and hands it to the
 * internal ProductLicence constructor on Build. Every setter returns the same builder so calls can
 * be chained, and Build can be called again after further changes.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System;

    public sealed class ProductLicenceBuilder
    {
        readonly ProductLicenceData data;

        public ProductLicenceBuilder()
        {
            data = new ProductLicenceData();
        }

        public ProductLicenceBuilder(ProductLicence licence)
            : this()
        {
            if (licence == null)
                throw new ArgumentNullException(nameof(licence));

            data.CertificateId = licence.CertificateId;
            data.DKPs.AddRange(licence.DKPs);
            data.Modules.AddRange(licence.Modules);
            data.ActivationDate = licence.ActivationDate;
            data.ExpirationDate = licence.ExpirationDate;
            data.MaxDevicesCount = licence.MaxDevicesCount;
        }

        public ProductLicenceBuilder SetCertificateId(uint certificateId)
        {
            data.CertificateId = certificateId;
            return this;
        }

        /// <summary>
        /// Appends rather than replaces, and keeps duplicates; a null array makes List.AddRange
        /// throw ArgumentNullException.
        /// </summary>
        public ProductLicenceBuilder AddDKP(params string[] dkps)
        {
            data.DKPs.AddRange(dkps);
            return this;
        }

        public ProductLicenceBuilder AddModule(params string[] moduleNames)
        {
            data.Modules.AddRange(moduleNames);
            return this;
        }

        public ProductLicenceBuilder SetActivationDate(DateTime activationDate)
        {
            data.ActivationDate = activationDate;
            return this;
        }

        public ProductLicenceBuilder SetExpirationDate(DateTime expirationDate)
        {
            data.ExpirationDate = expirationDate;
            return this;
        }

        public ProductLicenceBuilder SetMaxDevicesCount(byte count)
        {
            data.MaxDevicesCount = count;
            return this;
        }

        /// <summary>
        /// Uses DateTime.Now, a local time, as the new activation date.
        /// </summary>
        public ProductLicenceBuilder Extend(DateTime expirationDate, byte maxDevicesCount)
        {
            return Extend(DateTime.Now, expirationDate, maxDevicesCount);
        }

        /// <summary>
        /// Replaces only the dates and the device count; certificate, DKPs and modules stay as they
        /// were.
        /// </summary>
        public ProductLicenceBuilder Extend(DateTime activationDate, DateTime expirationDate, byte maxDevicesCount)
        {
            data.ActivationDate = activationDate;
            data.ExpirationDate = expirationDate;
            data.MaxDevicesCount = maxDevicesCount;
            return this;
        }

        public ProductLicence Build() => new ProductLicence(data);
    }
}
