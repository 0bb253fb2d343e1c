/*
 * Applies a culture app-wide: it sets the default and current-thread cultures and the main
 * window's language, with all of that run inside the lambda given to DispatcherHelper.InvokeOnUI.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using CyroRex.PrismWpfExtensions.Helpers;
using System.Threading;

namespace CyroRex.PrismWpfApp.Modules.Localization.Services;

internal sealed class LocalizationService : ILocalizationService
{
    public void SetApplicationLocale(CultureInfo cultureInfo)
    {
        if (cultureInfo is null)
        {
            throw new ArgumentNullException(nameof(cultureInfo));
        }

        // Built before dispatch from the culture name, for example "sk-SK".
        var xmlLanguage = XmlLanguage.GetLanguage(cultureInfo.Name);

        DispatcherHelper.InvokeOnUI(() =>
        {
            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;

            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;

            // MainWindow can be null, in which case only the thread cultures change.
            if (Application.Current.MainWindow is { } mainWindow)
            {
                mainWindow.Language = xmlLanguage;
            }
        });
    }
}
