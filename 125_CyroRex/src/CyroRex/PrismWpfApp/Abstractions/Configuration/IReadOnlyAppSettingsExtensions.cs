using System;
using System.Globalization;

namespace CyroRex.PrismWpfApp.Abstractions.Configuration;

public static class IReadOnlyAppSettingsExtensions
{
    public static CultureInfo GetCultureInfo(this IReadOnlyAppSettings appSettings)
    {
        if (appSettings is null)
        {
            throw new ArgumentNullException(nameof(appSettings));
        }

        // Throws CultureNotFoundException for an unknown culture name. The returned instance is
        // cached and read-only.
        return CultureInfo.GetCultureInfo(appSettings.Culture);
    }
}
