/*
 * Defines a generic payload whose data travels under the JSON key "d". IdentityRecordAdapter uses
 * it for identity DTOs and converts them to an IdentityRecord.
 */
#nullable enable
using App.RegistrationSync;
using Newtonsoft.Json;
using WellaLio.Storage.DTOs;

namespace LicenseVerification {
    internal abstract class PayloadBase<T0>: ModelBase where T0: class {
        private T0 data;
        /// <summary>
        /// Newtonsoft.Json reads and writes this property under the short key "d", not "Data".
        /// </summary>
        [JsonProperty("d")]
        public T0 Data {
            get { return data; }
            set { data = value; }
        }
    }
}
namespace App.RegistrationSync {
    internal sealed class IdentityRecordAdapter: LicenseVerification.PayloadBase<WellaLio.Storage.DTOs.IdentityRecordDTO> {
        public WellaLio.IdentityRecord ToIdentityRecord() => Data.ToIdentityRecord();
    }
}
