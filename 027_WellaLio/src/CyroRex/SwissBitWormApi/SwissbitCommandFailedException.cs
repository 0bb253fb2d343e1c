using System.Globalization;

namespace CyroRex.SwissbitWormApi;

/// <summary>
/// A WORM API command that ended with an error code other than <see cref="WormApiError.None"/>.
/// </summary>
public class SwissbitCommandFailedException : SwissbitException
{
    public SwissbitCommandFailedException(WormApiError error, CultureInfo? culture)
        : base(string.Format(culture ?? CultureInfo.InvariantCulture, "The Swissbit WORM command failed with error {0} (0x{1:X8}).", error, (int)error))
    {
        Error = error;
    }

    public WormApiError Error { get; }
}
