/*
 * Converts between the LicenceData record kept in the licence file and the ProductLicence model.
 * ToLicence feeds each stored field through a ProductLicenceBuilder. ToLicenceData hands the
 * licence to the LicenceData constructor. Stamp and Hash exist only on the stored side and are not
 * carried across.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Licence.FileLicenceProvider.Models;
using System;

namespace CyroRex.mPOS.Licence.FileLicenceProvider.Converters
{
    internal interface ILicenceConverter
    {
        ProductLicence ToLicence(LicenceData licenceData);
        LicenceData ToLicenceData(ProductLicence licence);
    }

    internal sealed class LicenceConverter : ILicenceConverter
    {
        public ProductLicence ToLicence(LicenceData licenceData)
        {
            if (licenceData == null)
                throw new ArgumentNullException(nameof(licenceData));

            // A file written without DKP or module lists deserialises them as null. The ?? turns
            // them into empty arrays, so the builder is given a sequence in both cases.
            var dkps = licenceData.DKPs?.ToArray() ?? Array.Empty<string>();
            var modules = licenceData.Modules?.ToArray() ?? Array.Empty<string>();
            var maxDevicesCount = licenceData.MaxDevicesCount;
            return new ProductLicenceBuilder()
                .SetCertificateId(licenceData.CertificateId)
                .AddDKP(dkps)
                .AddModule(modules)
                .SetMaxDevicesCount(maxDevicesCount)
                .SetActivationDate(licenceData.ActivationDate)
                .SetExpirationDate(licenceData.ExpirationDate)
                .Build();
        }

        public LicenceData ToLicenceData(ProductLicence licence)
        {
            if (licence == null)
                throw new ArgumentNullException(nameof(licence));

            // The new record has no Stamp or Hash yet; SaveLicenceData in FileLicenceProvider sets
            // both when it is written.
            var licenceData = new LicenceData(licence);
            return licenceData;
        }
    }
}
