/*
 * Offers the three standard Exception constructors; the message and the cause may be null and pass
 * straight to Exception.
 */
namespace CyroRex.Expose.Net.Tunneling;

/// <summary>
/// Base of the tunnelling errors.
/// </summary>
public class TunnelingException : Exception
{
    public TunnelingException()
    {
    }

    public TunnelingException(string? message) : base(message)
    {
    }

    public TunnelingException(string? message, Exception? innerException) : base(message, innerException)
    {
    }
}
