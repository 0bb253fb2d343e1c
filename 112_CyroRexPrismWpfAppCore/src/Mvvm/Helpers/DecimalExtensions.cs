namespace CyroRex.PrismWpfApp.Core.Mvvm.Helpers;

/// <summary>
/// <see cref="decimal"/> extension methods.
/// </summary>
internal static class DecimalExtensions
{
    /// <summary>
    /// Returns specified a value rounded down, to the specified number of decimal places, to the next integer less than or equal to the number.
    /// </summary>
    /// <param name="value">The value to round.</param>
    /// <param name="decimalPlaces">The number of decimal places in the return value.</param>
    /// <returns>The positive number with the specified number of decimal places that is less than or equal to a specific positive value.
    /// <para>If decimal is greater than or equal to <see cref="decimal.MaxValue"/> returns <see cref="decimal.MaxValue"/></para></returns>
    public static decimal RoundDownTo(this decimal value, int decimalPlaces)
    {
        // Negative places are rejected because 10 to a negative power gives a fractional scale
        // factor.
        if (decimalPlaces < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(decimalPlaces), "Positive or zero value expected.");
        }

        // For 2 places n is 100, so 1.239 becomes floor(123.9) / 100 = 1.23. Negative values floor
        // away from zero, so -1.231 gives -1.24.
        var n = (decimal)System.Math.Pow(10, decimalPlaces);
        try
        {
            // The round trip through double can lose digits for values beyond double precision.
            return (decimal)System.Math.Floor((double)(value * n)) / n;
        }
        catch (OverflowException)
        {
            // From: https://docs.microsoft.com/en-us/dotnet/api/system.decimal.maxvalue
            // decimal.MaxValue;  // returns 79,228,162,514,264,337,593,543,950,335
            // Convert.ToDecimal(1e95);  // throws OverflowException
            return value;
        }
    }

    /// <summary>
    /// Returns a value between 0 and 28 that represents the number of decimal places in the decimal parameter.
    /// </summary>
    /// <param name="self">The number for which to return the precision.</param>
    /// <returns>Value from 0 to 28</returns>
    public static int GetDecimalPlaces(this decimal self)
    {
        return DecimalHelper.GetScale(self);
    }
}
