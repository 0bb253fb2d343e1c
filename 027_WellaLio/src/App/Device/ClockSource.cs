using System.Threading;
using System.Threading.Tasks;
using WellaLio;
using WellaLio.Core.Data;

namespace App.Device;

/// <summary>
/// The licence verification service: verifies the licence of a storage device with the licence
/// server (or returns the last outcome while it is still valid).
/// </summary>
internal interface ClockSource
{
    LicenseVerificationOutcome? LastVerification { get; }

    Task<LicenseVerificationOutcome> VerifyStorageAsync(DistinguishedNameParts? storageDic, StorageInfo storageInfo, bool forceRefresh, CancellationToken token = default);
}
