namespace LicenseVerification;

/// <summary>
/// The further USB product ids (vendor 0x10C4) under which CHDU SK storages are found, beside 0xEA60.
/// The list itself is held by no file of the repository, so it is empty here: only 0xEA60 is recognised.
/// </summary>
internal static class ProductCatalog
{
    public static IReadOnlyList<int> ProductRanges { get; } = Array.Empty<int>();
}
