/*
 * Exception type for failures during initialization, inheriting the shared Swissbit exception
 * base.
 */
namespace CyroRex.SwissbitWormApi;

public class SwissbitInitializationException : SwissbitException
{
    public SwissbitInitializationException(string message)
        : base(message)
    {
    }

    public SwissbitInitializationException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
