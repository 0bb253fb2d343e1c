namespace CyroRex.Expose.Net;

/// <summary>
/// Gets a fresh access token for the hub connection.
/// </summary>
internal delegate Task<string?> HubAccessTokenProviderDelegate();
