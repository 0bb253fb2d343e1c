namespace App.Transport;

using System.Globalization;
using CyroRex.SwissbitWormApi;

/// <summary>
/// Extension methods for <see cref="WormApiError"/>.
/// </summary>
internal static class WormErrorExtensions
{
    /// <summary>
    /// Throws a <see cref="SwissbitCommandFailedException"/> if the error is not <see cref="WormApiError.None"/>.
    /// </summary>
    /// <param name="self">The error.</param>
    public static void ThrowIfError(this WormApiError self)
    {
        if (!self.IsFailure())
            return;

        SwissbitCommandFailedException exception;

        // OpenFileFailed is reported as an exclusive-access error, which lets callers catch that
        // case separately.
        if (self == WormApiError.OpenFileFailed)
        {
            exception = new SwissbitExclusiveAccessException(self);
        }
        else
        {
            // A null culture is passed explicitly to choose the constructor overload that takes a
            // culture.
            exception = new SwissbitCommandFailedException(self, (CultureInfo?)null);
        }

        throw exception;
    }

    /// <summary>
    /// Checks if the error is <see cref="WormApiError.None"/>.
    /// </summary>
    /// <param name="self">The error.</param>
    public static bool IsSuccess(this WormApiError self) => self == WormApiError.None;

    /// <summary>
    /// Checks if the error is not <see cref="WormApiError.None"/>.
    /// </summary>
    /// <param name="self">The error.</param>
    public static bool IsFailure(this WormApiError self) => !self.IsSuccess();
}
