namespace WellaLio.Resources.WellaLio;

/// <summary>
/// Messages of the storage devices.
/// </summary>
internal static class Storage
{
    internal const string SwissbitCardNotMatchingKnownModels = "The Swissbit card does not match any known model.";
}
