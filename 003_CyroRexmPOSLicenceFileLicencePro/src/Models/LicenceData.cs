/*
 * Holds the licence fields as stored in the licence file, plus a keyed hash and a day stamp used
 * to detect edits and clock changes. Custom ISerializable code stores each field under a short
 * key. Rehash and IsHashValid compute the hash through CryptoHelper.CreateSHA512Hash from the
 * secret, the DKP list and the three dates. StampLastDay moves the stamp to yesterday's midnight,
 * and the file provider relies on it being called before Rehash.
 */
using CyroRex.Common.Helpers;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Licence.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security;

namespace CyroRex.mPOS.Licence.FileLicenceProvider.Models
{
    [Serializable]
    internal sealed class LicenceData : ISerializable
    {
        /// <summary>
        /// These keys are the field names in the file. Renaming one makes existing files
        /// unreadable, because SerializationInfo throws SerializationException for a missing key,
        /// and the provider reports that as a corrupted licence.
        /// </summary>
        private const string CertificateIdKeyName = "CID";
        private const string DKPKeyName = "DKP";
        private const string ModulesKeyName = "MOD";
        private const string MaxDevicesCountKeyName = "MDC";
        private const string ActivationDateKeyName = "DGL";
        private const string ExpirationDateKeyName = "DPL";
        private const string HashKeyName = "HSH";
        private const string StampKeyName = "STM";

        public uint CertificateId { get; internal set; }
        public List<string> DKPs { get; internal set; }
        public List<string> Modules { get; internal set; }
        public byte MaxDevicesCount { get; internal set; }
        public DateTime ActivationDate { get; internal set; }
        public DateTime ExpirationDate { get; internal set; }
        public DateTime Stamp { get; internal set; }
        public string Hash { get; internal set; }

        private LicenceData()
        {
            CertificateId = 0;
            DKPs = new List<string>();
            Modules = new List<string>();
            MaxDevicesCount = 1;
            ActivationDate = DateTime.Now.AddDays(-1);
            ExpirationDate = DateTime.Now.AddDays(-1);
            Hash = string.Empty;
            Stamp = DateTime.Now.AddDays(-1);
        }

        public LicenceData(ProductLicence licence)
        {
            if (licence == null)
                throw new ArgumentNullException(nameof(licence));

            this.CertificateId = licence.CertificateId;
            // The lists are copied, so later changes to the source licence do not reach this
            // record. Stamp and Hash keep their defaults until a save sets them.
            this.DKPs = new List<string>(licence.DKPs);
            this.Modules = new List<string>(licence.Modules);
            this.MaxDevicesCount = licence.MaxDevicesCount;
            this.ActivationDate = licence.ActivationDate;
            this.ExpirationDate = licence.ExpirationDate;
        }

        public LicenceData(SerializationInfo info, StreamingContext context)
        {
            CertificateId = info.GetUInt32(CertificateIdKeyName);
            DKPs = (List<string>)info.GetValue(DKPKeyName, typeof(List<string>));
            Modules = (List<string>)info.GetValue(ModulesKeyName, typeof(List<string>));
            MaxDevicesCount = info.GetByte(MaxDevicesCountKeyName);
            ActivationDate = info.GetDateTime(ActivationDateKeyName);
            ExpirationDate = info.GetDateTime(ExpirationDateKeyName);
            Hash = info.GetString(HashKeyName);
            Stamp = info.GetDateTime(StampKeyName);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(CertificateIdKeyName, CertificateId);
            info.AddValue(DKPKeyName, DKPs);
            info.AddValue(ModulesKeyName, Modules);
            info.AddValue(MaxDevicesCountKeyName, MaxDevicesCount);
            info.AddValue(ActivationDateKeyName, ActivationDate);
            info.AddValue(ExpirationDateKeyName, ExpirationDate);
            info.AddValue(HashKeyName, Hash);
            info.AddValue(StampKeyName, Stamp);
        }

        public void Rehash(SecureString salt)
        {
            Hash = GetHash(salt);
        }

        public bool IsHashValid(SecureString salt)
        {
            var testHash = GetHash(salt);
            // The stored Hash is compared with one recomputed from the current fields. A field in
            // the hash input that was changed without a following Rehash therefore fails here.
            return Hash.Equals(testHash);
        }

        public bool StampLastDay()
        {
            // Example: on day 10, yesterday is day 9 00:00. A stamp of day 5, or of day 9 15:00,
            // is set to day 9 00:00 and true is returned. A stamp of exactly day 9 00:00 is left
            // as it is and false is returned. A stamp on day 10 or later throws.
            var yesterday = DateTime.Today.AddDays(-1);

            if (Stamp.Date > yesterday.Date)
                throw new InvalidOperationException($"Invalid attempt occured when performing stamp operation on licence data object.");

            var result = Stamp != yesterday;
            if (result)
                Stamp = yesterday;

            return result;
        }

        private string GetHash(SecureString salt)
        {
            if (salt == null)
                throw new ArgumentNullException(nameof(salt));

            var s = SecureStringHelper.ToString(salt);
            // The hash input is the secret, the DKP list and the three dates, each date cut to its
            // day. Changing a time of day, CertificateId, Modules or MaxDevicesCount therefore
            // leaves the hash the same.
            return CryptoHelper.CreateSHA512Hash(string.Format(CultureInfo.InvariantCulture, "{0}-{1}-{2}-{3}-{4}", s, string.Join("-", DKPs), ActivationDate.ToString("ddMMyyy"), ExpirationDate.ToString("ddMMyyy"), Stamp.ToString("ddMMyyy")));
        }
    }
}
