using System.Reflection;
using VatRates;

namespace LicenseVerification;

/// <summary>
/// Names the software that asks the licence service: this library's name and version.
/// </summary>
internal sealed class LicenseServices
{
    public static LicenseServices Default { get; } = new();

    private LicenseServices()
    {
    }

    public ProviderVersion GetVersion()
    {
        AssemblyName name = typeof(LicenseServices).Assembly.GetName();
        return new ProviderVersion(name.Name, name.Version ?? new System.Version(0, 0));
    }
}
