using System.Globalization;

#pragma warning disable IDE1006 // Naming Styles

namespace CyroRex.PrismWpfApp.Core.Mvvm.Helpers;

internal static class DecimalHelper
{
    public static int GetScale(decimal value)
    {
        // Scale is the power-of-ten divisor stored in the decimal, so 1.50m gives 2 while 1.5m
        // gives 1.
        return DecimalData.Create(value).Scale;
    }

    /// <summary>
    /// Scales by 10^scale, truncates, then reuses the integer bits with the new scale: 1.239m with
    /// scale 2 gives 123 stored with scale 2, i.e. 1.23.
    /// </summary>
    public static decimal SetScale(decimal value, byte scale)
    {
        var d = DecimalData.Create(decimal.Truncate(value * (decimal)System.Math.Pow(10, scale)));
        return new decimal(d.LO, d.MID, d.HI, d.IsNegative, scale);
    }

    /// <summary>
    /// Gets the length, including the separators that are used in the number representation, of decimal value represented as string under invariant culture.
    /// </summary>
    /// <param name="value">Decimal value for which we seek its string representation.</param>
    /// <returns></returns>
    public static int GetStringLength(decimal value)
    {
        return GetStringLength(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Gets the length, including the separators that are used in the number representation, of decimal value represented as string under specified culture.
    /// </summary>
    /// <param name="value">Decimal value for which we seek its string representation.</param>
    /// <param name="culture">The culture for which we perform the representation.</param>
    /// <returns></returns>
    public static int GetStringLength(decimal value, CultureInfo culture)
    {
        // Length counts sign and decimal separator, so -1.5 gives 4.
        return value.ToString(culture).Length;
    }
}

internal sealed class DecimalData
{
    public static DecimalData Create(decimal value)
    {
        var bits = decimal.GetBits(value);
        // Bit 31 of the flags word holds the sign.
        var isNegative = (bits[3] & 0x80000000) != 0;
        // Bits 16 to 23 hold the scale, which decimal limits to 0 through 28.
        var scale = (byte)((bits[3] >> 16) & 0x7F);
        return new() { LO = bits[0], MID = bits[1], HI = bits[2], IsNegative = isNegative, Scale = scale };
    }

    public int LO { get; private set; }
    public int MID { get; private set; }
    public int HI { get; private set; }
    public bool IsNegative { get; private set; }
    public byte Scale { get; private set; }

    public decimal ToDecimal()
    {
        return new decimal(LO, MID, HI, IsNegative, Scale);
    }
}
