/*
 * Keeps the application locale in step with the app settings. On construction it reads the culture
 * from the settings and passes it to the localization service. It also hands that same routine to
 * the settings object as a callback. The registration it gets back is held until disposal, when it
 * is released once; later Dispose calls do nothing.
 */
using System;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Modules.Localization.Services;

namespace CyroRex.PrismWpfApp.Modules.Localization.Controllers;

internal sealed class LocalizationController : IDisposable
{
    private readonly IReadOnlyAppSettings appSettings;
    private readonly ILocalizationService localizationService;
    private readonly IDisposable settingsChangeToken;
    private bool disposedValue;

    public LocalizationController(
        IReadOnlyAppSettings appSettings,
        ILocalizationService localizationService)
    {
        this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
        this.localizationService = localizationService ?? throw new ArgumentNullException(nameof(localizationService));
        settingsChangeToken = this.appSettings.GetSettingsChangeToken(ApplyCultureSettings);
        // Applies the current culture right away rather than waiting for the callback.
        ApplyCultureSettings();
    }

    private void ApplyCultureSettings()
    {
        var cultureInfo = appSettings.GetCultureInfo();
        localizationService.SetApplicationLocale(cultureInfo);
    }

    private void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                settingsChangeToken.Dispose();
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
