namespace App.Transport;

/// <summary>
/// A Swissbit card (or its emulator) whose blocks are read by address, that reports its status and tells when it
/// is released, so a cached handle can be dropped.
/// </summary>
internal interface IReleaseNotifier : IBlockDevice
{
    event EventHandler? Invalidate;

    CardStatus GetStatus();
}
