namespace CyroRex.SwissbitWormApi;

/// <summary>
/// A client of one Swissbit WORM card: status, block reads, appending entries, and the PIN and
/// protection policy calls. The card stores entries in 512-byte blocks and only ever appends.
/// </summary>
public interface ISwissBitWormApiClient : IDisposable
{
    string GetLibraryVersion();

    IWormApiMemoryStatus GetMemoryStatus();

    WormApiBlock ReadBlock(WormApiAddress address);

    WormApiBlocks ReadBlocks(WormApiAddress address, int count);

    /// <summary>
    /// Appends one entry. The result holds the hash of the new entry and the hash of the entry it
    /// chains to, null for the first entry.
    /// </summary>
    WormApiWriteResult WriteData(WormApiWriteRequest writeRequest, WormApiCbcMacKey? cbcMacKey = null);

    void PinLogin(WormApiPin pin);

    void PinLogout();

    void ChangePin(WormApiPin oldPin, WormApiPin newPin);

    void EnableCbcMacProtectionPolicy(WormApiCbcMacKey cbcMacKey, WormApiPublicRsaKeyType rsaKeyType, bool fuse);

    void DeleteProtectionPolicies();

    void FuseProtectionPolicies();
}
