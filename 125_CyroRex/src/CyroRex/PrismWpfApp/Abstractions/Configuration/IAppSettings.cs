namespace CyroRex.PrismWpfApp.Abstractions.Configuration;

/// <summary>
/// App settings that can be changed: changes are collected in a patch and saved when it is applied.
/// </summary>
public interface IAppSettings : IReadOnlyAppSettings
{
    IApplicableAppSettingsPatch CreatePatch();
}
