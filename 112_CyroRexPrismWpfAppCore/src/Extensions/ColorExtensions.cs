using System.Globalization;
using System.Windows.Media;

namespace CyroRex.PrismWpfApp.Core.Extensions;

public static class ColorExtensions
{
    /// <summary>
    /// The color as "#AARRGGBB", which ColorConverter reads back.
    /// </summary>
    public static string ToArgbString(this Color color)
        => string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
}
