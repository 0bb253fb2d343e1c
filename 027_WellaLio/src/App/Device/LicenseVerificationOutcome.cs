using System;

namespace App.Device;

/// <summary>
/// The outcome of one licence verification: the record the licence server answered with, or the
/// error that ended the attempt. A completed outcome stays valid for the given time, until it is
/// invalidated.
/// </summary>
internal sealed class LicenseVerificationOutcome
{
    private volatile bool invalidated;

    private LicenseVerificationOutcome(DateTime startedAt, DateTime? stoppedAt, LicenseVerificationRecord? result, Exception? error, DateTime? validUntil)
    {
        StartedAt = startedAt;
        StoppedAt = stoppedAt;
        Result = result;
        Error = error;
        ValidUntil = validUntil;
    }

    public static LicenseVerificationOutcome Create(DateTime startedAt, DateTime stoppedAt, LicenseVerificationRecord result, TimeSpan validity) =>
        new(startedAt, stoppedAt, result ?? throw new ArgumentNullException(nameof(result)), null, stoppedAt + validity);

    public static LicenseVerificationOutcome Create(DateTime startedAt, DateTime? stoppedAt, Exception error) =>
        new(startedAt, stoppedAt, null, error ?? throw new ArgumentNullException(nameof(error)), null);

    public DateTime StartedAt { get; }

    public DateTime? StoppedAt { get; }

    public DateTime? ValidUntil { get; }

    /// <summary>The licence server answered; <see cref="Result"/> holds its answer.</summary>
    public bool Completed => Result is not null;

    public LicenseVerificationRecord? Result { get; }

    public Exception? Error { get; }

    /// <summary>True once invalidated or past the time it is valid for.</summary>
    public bool Invalidated => invalidated || (ValidUntil is DateTime until && DateTime.UtcNow >= until);

    public void Invalidate() => invalidated = true;
}
