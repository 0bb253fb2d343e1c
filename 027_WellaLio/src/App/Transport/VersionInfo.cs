namespace App.Transport;

/// <summary>
/// The version of the storage a Swissbit card reports (its firmware version), as the licence service is told it.
/// </summary>
internal sealed class VersionInfo
{
    private VersionInfo(uint chduVersion)
    {
        ChduVersion = chduVersion;
    }

    public uint ChduVersion { get; }

    /// <summary>False when the status holds no version (a firmware version of zero).</summary>
    public static bool TryRead(CardStatus status, out VersionInfo info)
    {
        ArgumentNullException.ThrowIfNull(status);

        info = new VersionInfo(status.FirmwareVersion);
        return status.FirmwareVersion != 0;
    }

    /// <summary>Throws <see cref="NotSupportedException"/> when the card reports no readable version.</summary>
    public static void CheckSupported(CardStatus status, out VersionInfo info)
    {
        if (!TryRead(status, out info))
            throw new NotSupportedException("The card reports no storage version.");
    }
}
