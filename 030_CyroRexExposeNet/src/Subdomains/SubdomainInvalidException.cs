/*
 * Exception for a subdomain that is not valid, identified by its ID or its name. Unlike the
 * forbidden variant, these constructors take the identifier before the message. Each chain ends in
 * a three-argument constructor that hands the base class the message, identifier and inner
 * exception. It falls back to a default text when Mask.AsNullWhenEmpty turns the given message
 * into null.
 */
namespace CyroRex.Expose.Net.Subdomains;

public class SubdomainInvalidException : SubdomainException
{
    public SubdomainInvalidException() : this(default(SubdomainName?), CreateDefaultMessage(default(Guid?)))
    { }

    /// <summary>
    /// The default message is already built here, so the fallback further down the chain does
    /// nothing on this path.
    /// </summary>
    public SubdomainInvalidException(Guid? subdomainId)
        : this(subdomainId, CreateDefaultMessage(subdomainId))
    { }

    public SubdomainInvalidException(string? message) : this(default(SubdomainName?), message)
    { }

    public SubdomainInvalidException(Guid? subdomainId, string? message) : this(subdomainId, message, null)
    { }

    public SubdomainInvalidException(SubdomainName? subdomainName, string? message) : this(subdomainName, message, null)
    { }

    public SubdomainInvalidException(string? message, Exception innerException)
        : this(default(SubdomainName?), message, innerException)
    { }

    public SubdomainInvalidException(Guid? subdomainId, string? message, Exception innerException)
        : base(Mask.AsNullWhenEmpty(message) ?? CreateDefaultMessage(subdomainId), subdomainId, innerException)
    { }

    public SubdomainInvalidException(SubdomainName? subdomainName, string? message, Exception innerException)
        : base(Mask.AsNullWhenEmpty(message) ?? CreateDefaultMessage(subdomainName), subdomainName, innerException)
    { }

    private static string CreateDefaultMessage(Guid? subdomainId = default)
    {
        return subdomainId is not null
            ? $"Subdomain with ID '{subdomainId.Value}' is not valid."
            : "Subdomain is not valid.";
    }

    private static string CreateDefaultMessage(SubdomainName? subdomainName = default)
    {
        // Empty names, such as SubdomainName.Empty, produce "Subdomain is not valid." rather than
        // quoting an empty string.
        return subdomainName is not null and not { IsEmpty: true }
            ? $"Subdomain with name '{subdomainName}' is not valid."
            : "Subdomain is not valid.";
    }
}
