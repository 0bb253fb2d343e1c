using System;
using System.Collections.Immutable;
using System.Linq;
using WellaLio;

namespace App.Device;

/// <summary>
/// The licence server's answer to one verification request, together with that request.
/// </summary>
internal sealed class LicenseVerificationRecord
{
    public LicenseVerificationRecord(
        VerificationRequest request,
        DateTime processTime,
        LicenseVerificationResultStorage storage,
        IImmutableList<LicenseVerificationResultFeature>? features,
        IImmutableList<LicenseVerificationResultAlert>? alerts)
    {
        // Request and storage are required. Features and alerts may be null.
        Request = request ?? throw new ArgumentNullException(nameof(request));
        ProcessTime = processTime;
        Storage = storage ?? throw new ArgumentNullException(nameof(storage));
        // Null or empty features leave IsValid decided by the storage alone.
        Features = features;
        Alerts = alerts;
    }

    public VerificationRequest Request { get; }

    public DateTime ProcessTime { get; }

    public LicenseVerificationResultStorage Storage { get; }

    public IImmutableList<LicenseVerificationResultFeature>? Features { get; }

    public IImmutableList<LicenseVerificationResultAlert>? Alerts { get; }

    /// <summary>Valid when the storage and every feature are licensed.</summary>
    public bool IsValid() => Storage.IsValid && (Features is null || Features.All(f => f.IsValid));
}
