namespace CyroRex.Expose.Net.ApiKeys;

/// <summary>
/// What API keys can be sorted by.
/// </summary>
public enum ApiKeySortingProperty
{
    CreationTime,
    PublicKey,
}
