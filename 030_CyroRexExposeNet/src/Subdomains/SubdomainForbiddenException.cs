/*
 * Exception for a subdomain that can not be used, identified by its ID or its name. Every
 * constructor chains down to one of the two three-argument constructors. Those pass the base class
 * the message, the identifier and the inner exception. When Mask.AsNullWhenEmpty gives null for
 * the supplied message, they use a default message built from the identifier instead.
 */
namespace CyroRex.Expose.Net.Subdomains;

public class SubdomainForbiddenException : SubdomainException
{
    /// <summary>
    /// The typed defaults select the overloads. A bare null would leave the two-argument calls
    /// ambiguous between the Guid? and SubdomainName? versions.
    /// </summary>
    public SubdomainForbiddenException() : this(CreateDefaultMessage(default(Guid?)), default(SubdomainName?))
    { }

    public SubdomainForbiddenException(Guid? subdomainId) : this(CreateDefaultMessage(subdomainId), subdomainId)
    { }

    public SubdomainForbiddenException(string? message) : this(message, default(SubdomainName?))
    { }

    public SubdomainForbiddenException(string? message, Guid? subdomainId) : this(message, subdomainId, null)
    { }

    public SubdomainForbiddenException(string? message, SubdomainName? subdomainName) : this(message, subdomainName, null)
    { }

    public SubdomainForbiddenException(string? message, Exception innerException)
        : this(message, default(SubdomainName?), innerException)
    { }

    public SubdomainForbiddenException(string? message, Guid? subdomainId, Exception innerException)
        : base(Mask.AsNullWhenEmpty(message) ?? CreateDefaultMessage(subdomainId), subdomainId, innerException)
    { }

    public SubdomainForbiddenException(string? message, SubdomainName? subdomainName, Exception innerException)
        : base(Mask.AsNullWhenEmpty(message) ?? CreateDefaultMessage(subdomainName), subdomainName, innerException)
    { }

    private static string CreateDefaultMessage(Guid? subdomainId = default)
    {
        return subdomainId is not null
            ? $"Subdomain with ID '{subdomainId.Value}' can not be used."
            : "Subdomain can not be used.";
    }

    private static string CreateDefaultMessage(SubdomainName? subdomainName = default)
    {
        // A null or empty name yields the generic text. For "api" the result is "Subdomain with
        // name 'api' can not be used."
        return subdomainName is not null and not { IsEmpty: true }
            ? $"Subdomain with name '{subdomainName}' can not be used."
            : "Subdomain can not be used.";
    }
}
