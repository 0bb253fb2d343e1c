using System;

namespace CyroRex.PrismWpfApp.Abstractions.Configuration;

/// <summary>
/// Read-only access to the app settings: the culture, the modules' sections ("Modules:&lt;name&gt;")
/// and other top-level sections.
/// </summary>
public interface IReadOnlyAppSettings
{
    string Culture { get; }

    event EventHandler<IReadOnlyAppSettings> Changed;

    TSettings GetModuleSettings<TSettings>(string moduleName, ObjectFactory? objectFactory = null)
        where TSettings : class, new();

    TSettings GetSectionSettings<TSettings>(string sectionName, ObjectFactory? objectFactory = null)
        where TSettings : class, new();

    IDisposable GetSettingsChangeToken(Action settingsChangedCallback);

    IDisposable GetModuleSettingsChangeToken(string moduleName, Action moduleSettingsChangedCallback);

    IDisposable GetSectionSettingsChangeToken(string sectionName, Action sectionSettingsChangedCallback);
}
