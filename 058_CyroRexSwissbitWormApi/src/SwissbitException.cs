/*
 * Base exception for this library's errors, so callers can catch every Swissbit-specific failure
 * together.
 */
namespace CyroRex.SwissbitWormApi;

[Serializable]
public class SwissbitException : Exception
{
    public SwissbitException(string message)
        : base(message)
    {
    }

    public SwissbitException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
