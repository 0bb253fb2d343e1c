/*
 * Exception type for failures while looking up a card, inheriting the shared Swissbit exception
 * base.
 */
namespace CyroRex.SwissbitWormApi;

public class SwissbitCardLookupException : SwissbitException
{
    public SwissbitCardLookupException(string message)
        : base(message)
    {
    }

    public SwissbitCardLookupException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
