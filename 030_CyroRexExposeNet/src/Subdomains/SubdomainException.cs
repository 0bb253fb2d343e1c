/*
 * Exception that records which subdomain it concerns, either by id or by name. Every constructor
 * chains to one of the two three-argument constructors. Because of that, an instance holds the id
 * or the name but never both, and the other property stays null.
 */
namespace CyroRex.Expose.Net.Subdomains;

public class SubdomainException : Exception
{
    /// <summary>
    /// With no arguments the name-based chain is used, so SubdomainId and SubdomainName are both
    /// null.
    /// </summary>
    public SubdomainException()
        : this(message: null, subdomainName: null)
    {
    }

    public SubdomainException(Guid? subdomainId)
        : this(message: null, subdomainId)
    {
    }

    public SubdomainException(string? message)
        : this(message, subdomainName: null)
    {
    }

    public SubdomainException(string? message, Guid? subdomainId)
        : this(message, subdomainId, innerException: null)
    {
    }

    public SubdomainException(string? message, SubdomainName? subdomainName)
        : this(message, subdomainName, innerException: null)
    {
    }

    public SubdomainException(string? message, Exception? innerException)
        : this(message, subdomainName: null, innerException)
    {
    }

    public SubdomainException(string? message, Guid? subdomainId, Exception? innerException)
        : base(message, innerException)
    {
        SubdomainId = subdomainId;
    }

    public SubdomainException(string? message, SubdomainName? subdomainName, Exception? innerException)
        : base(message, innerException)

    {
        SubdomainName = subdomainName;
    }

    public Guid? SubdomainId { get; }

    public SubdomainName? SubdomainName { get; }
}
