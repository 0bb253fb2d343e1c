/*
 * Wraps a location registration DTO read from the "d" JSON field and converts it with
 * ToLocationRegistrationRequestRecord.
 */
#nullable enable
using WellaLio.Storage.DTOs;

namespace App.RegistrationSync {
    internal sealed class LocationRegistrationAdapter: LicenseVerification.PayloadBase<WellaLio.Storage.DTOs.LocationRegistrationRequestRecordDTO> {
        public WellaLio.LocationRegistrationRequestRecord ToLocationRegistrationRecord() => Data.ToLocationRegistrationRequestRecord();
    }
}
