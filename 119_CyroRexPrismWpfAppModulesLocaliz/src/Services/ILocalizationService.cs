/*
 * Contract for switching the running application to a given culture.
 */
using System.Globalization;

namespace CyroRex.PrismWpfApp.Modules.Localization.Services;

internal interface ILocalizationService
{
    void SetApplicationLocale(CultureInfo cultureInfo);
}
