/*
 * Exposes the application's configuration root as read-only, typed settings: the culture, module
 * settings under the "Modules" section and arbitrary named sections, each bound into a freshly
 * created settings object. Callers can register change callbacks for the whole configuration, a
 * module section or a named section, and each registration returns an IDisposable they own. The
 * instance also subscribes itself in the constructor and republishes every configuration change
 * through its Changed event until disposed.
 */
using Microsoft.Extensions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using System;

namespace CyroRex.PrismWpfApp.Shell.Configuration;

internal abstract class ReadOnlyAppSettings : IReadOnlyAppSettings, IDisposable
{
    protected readonly IConfigurationRoot configuration;
    /// <summary>
    /// Registration made in the constructor that forwards configuration changes to Changed;
    /// disposing it is what stops the event.
    /// </summary>
    private readonly IDisposable changeToken;

    public const string ModulesSectionName = "Modules";
    private const string DefaultCulture = "sk-SK";

    public ReadOnlyAppSettings(IConfigurationRoot configuration)
    {
        this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));

        // Subscribed once per instance; the returned registration is kept so Dispose can detach
        // it.
        changeToken = configuration.OnChange(RaiseConfigurationChanged);
    }

    private void RaiseConfigurationChanged()
    {
        // The instance passes itself both as sender and as event argument, so handlers receive the
        // updated settings view directly.
        Changed?.Invoke(sender: this, this);
    }

    /// <summary>
    /// GetValue returns the default when the "Culture" key is absent, so an unconfigured
    /// application still gets a culture.
    /// </summary>
    string IReadOnlyAppSettings.Culture => configuration.GetValue("Culture", DefaultCulture);
    public event EventHandler<IReadOnlyAppSettings> Changed;

    public TSettings GetModuleSettings<TSettings>(
        string moduleName,
        ObjectFactory? objectFactory = null)
        where TSettings : class, new()
    {
        // A new object is created per call, so callers never share or mutate a cached settings
        // instance.
        var settings = new TSettings();

        var section = GetModuleConfigurationSection(moduleName);

        section.Bind(settings, objectFactory);

        return settings;
    }

    public IDisposable GetSettingsChangeToken(Action settingsChangedCallback)
    {
        if (settingsChangedCallback is null)
        {
            throw new ArgumentNullException(nameof(settingsChangedCallback));
        }

        return configuration.OnChange(settingsChangedCallback);
    }

    public IDisposable GetModuleSettingsChangeToken(string moduleName, Action moduleSettingsChangedCallback)
    {
        if (moduleSettingsChangedCallback is null)
        {
            throw new ArgumentNullException(nameof(moduleSettingsChangedCallback));
        }

        return GetModuleConfigurationSection(moduleName)
            .OnChange(moduleSettingsChangedCallback);
    }

    /// <summary>
    /// Module settings live at "Modules:&lt;moduleName&gt;"; GetSection yields an empty section
    /// rather than null when the key is missing.
    /// </summary>
    private IConfigurationSection GetModuleConfigurationSection(string moduleName)
    {
        if (string.IsNullOrWhiteSpace(moduleName))
        {
            throw new ArgumentException("Module name cannot be null or whitespace", nameof(moduleName));
        }

        return configuration
            .GetSection(ModulesSectionName)
            .GetSection(moduleName);
    }

    public TSettings GetSectionSettings<TSettings>(
        string sectionName,
        ObjectFactory? objectFactory = null) where TSettings : class, new()
    {
        if (string.IsNullOrWhiteSpace(sectionName))
        {
            throw new ArgumentException("Section name cannot be null or whitespace.", nameof(sectionName));
        }

        var settings = new TSettings();

        configuration
            .GetSection(sectionName)
            .Bind(settings, objectFactory);

        return settings;
    }

    public IDisposable GetSectionSettingsChangeToken(string sectionName, Action sectionSettingsChangedCallback)
    {
        if (string.IsNullOrWhiteSpace(sectionName))
        {
            throw new ArgumentException("Section name cannot be null or whitespace.", nameof(sectionName));
        }

        return configuration
            .GetSection(sectionName)
            .OnChange(sectionSettingsChangedCallback);
    }

    #region IDispose

    private bool disposedValue;

    /// <summary>
    /// Only the constructor's change registration is released; the configuration root itself is not
    /// disposed here.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                changeToken.Dispose();
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
