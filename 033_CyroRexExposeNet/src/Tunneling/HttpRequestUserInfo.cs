/*
 * Immutable value record pairing a user name with a password.
 */
namespace CyroRex.Expose.Net.Tunneling;

public sealed record HttpRequestUserInfo(string UserName, string Password);
