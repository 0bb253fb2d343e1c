namespace Mapping;

/// <summary>
/// Messages of the e-Kasa registration clients.
/// </summary>
internal static class Resources
{
    internal const string REGISTRATION_ERROR = "The registration on the e-Kasa service failed.";
}
