/*
 * Exception for a subdomain that was not found, identified by its ID, its name or neither.
 * Constructors funnel into the two three-argument forms, which give the base class the final
 * message, the identifier and the inner exception. A message that Mask.AsNullWhenEmpty reduces to
 * null is replaced by one built from the identifier.
 */
namespace CyroRex.Expose.Net.Subdomains;

public class SubdomainNotFoundException : SubdomainException
{
    /// <summary>
    /// Passing default(SubdomainName?) rather than null picks the name-based overload without
    /// ambiguity. No identifier is recorded.
    /// </summary>
    public SubdomainNotFoundException() : this(default(SubdomainName?), CreateDefaultMessage(default(Guid?)))
    { }

    public SubdomainNotFoundException(Guid? subdomainId)
        : this(subdomainId, CreateDefaultMessage(subdomainId))
    { }

    public SubdomainNotFoundException(string? message) : this(default(SubdomainName?), message)
    { }

    public SubdomainNotFoundException(Guid? subdomainId, string? message) : this(subdomainId, message, null)
    { }

    public SubdomainNotFoundException(SubdomainName? subdomainName, string? message) : this(subdomainName, message, null)
    { }

    public SubdomainNotFoundException(string? message, Exception innerException)
        : this(default(SubdomainName?), message, innerException)
    { }

    public SubdomainNotFoundException(Guid? subdomainId, string? message, Exception innerException)
        : base(Mask.AsNullWhenEmpty(message) ?? CreateDefaultMessage(subdomainId), subdomainId, innerException)
    { }

    public SubdomainNotFoundException(SubdomainName? subdomainName, string? message, Exception innerException)
        : base(Mask.AsNullWhenEmpty(message) ?? CreateDefaultMessage(subdomainName), subdomainName, innerException)
    { }

    private static string CreateDefaultMessage(Guid? subdomainId = default)
    {
        // With an ID, the text quotes that ID inside "Subdomain with ID '...' was not found.".
        // Without one it stays generic.
        return subdomainId is not null
            ? $"Subdomain with ID '{subdomainId.Value}' was not found."
            : "Subdomain was not found.";
    }

    private static string CreateDefaultMessage(SubdomainName? subdomainName = default)
    {
        return subdomainName is not null and not { IsEmpty: true }
            ? $"Subdomain with name '{subdomainName}' was not found."
            : "Subdomain was not found.";
    }
}
