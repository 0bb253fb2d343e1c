namespace CyroRex.PrismWpfApp.Abstractions.Configuration;

/// <summary>
/// Collects settings changes; nothing is saved until the owner of the patch applies it.
/// </summary>
public interface IAppSettingsPatch
{
    string? Culture { get; set; }

    /// <summary>
    /// Replaces the whole "Modules:&lt;moduleName&gt;" section with the given settings object.
    /// </summary>
    void ReplaceModuleSettings(string moduleName, object settings);
}

/// <summary>
/// The patch as its creator sees it: it can also save the collected changes.
/// </summary>
public interface IApplicableAppSettingsPatch : IAppSettingsPatch
{
    void Apply();
}
