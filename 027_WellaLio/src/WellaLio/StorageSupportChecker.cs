namespace WellaLio;

/// <summary>
/// Tells the storage devices (CHDU-SK, CHDU-LITE, Swissbit) from the storages that only simulate
/// one (the images and the in-memory storage, whose model values are negative).
/// </summary>
internal static class StorageSupportChecker
{
    /// <summary>Whether the storage is a device that may register in every environment.</summary>
    public static bool IsSupported(StorageModel storageModel) => storageModel.Value >= 0;

    /// <summary>Whether the storage is a released device rather than a simulation.</summary>
    public static bool IsReleaseVersion(StorageModel storageModel) => IsSupported(storageModel);
}
