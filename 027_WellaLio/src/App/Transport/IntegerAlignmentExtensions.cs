using Messages;

namespace App.Transport;

/// <summary>
/// Provides extension methods for integer manipulation.
/// </summary>
internal static class IntegerAlignmentExtensions
{
    /// <summary>
    /// Rounds up the integer value to the nearest multiple of the specified factor.
    /// </summary>
    /// <param name="i">The integer value.</param>
    /// <param name="factor">The factor to round up to.</param>
    /// <returns>The rounded up integer value.</returns>
    /// <exception cref="ArgumentOutOfRangeException">
    /// The <paramref name="factor"/> must be greater than zero.
    /// </exception>
    public static int AlignUp(this int i, int factor)
    {
        if (factor <= 0)
            throw new ArgumentOutOfRangeException(nameof(factor), Strings.MustBeGreaterThanZero());

        // Example: 10 aligned to 8 gives (10 + 7) / 8 * 8 = 16. Values near int.MaxValue overflow.
        return (i + factor - 1) / factor * factor;
    }

    /// <summary>
    /// Divides the integer value by the specified divisor and rounds up the result.
    /// </summary>
    /// <param name="i">The integer value.</param>
    /// <param name="divisor">The divisor.</param>
    /// <returns>The divided and rounded up integer value.</returns>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="divisor"/> must be greater than zero.</exception>
    public static int CountBlocks(this int i, int divisor)
    {
        if (divisor <= 0)
            throw new ArgumentOutOfRangeException(nameof(divisor), Strings.MustBeGreaterThanZero());

        // Example: 10 with a divisor of 8 gives 16 / 8 = 2 blocks. Zero gives 0.
        return i.AlignUp(divisor) / divisor;
    }
}
