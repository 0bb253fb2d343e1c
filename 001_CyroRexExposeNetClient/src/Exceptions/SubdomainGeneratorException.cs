/*
 * Subdomain generator failure that extends the socket response error with the generator error's
 * name and its deferred data.
 */
using CyroRex.DeferredObject;

namespace CyroRex.Expose.Net.Client.Exceptions;

public class SubdomainGeneratorException : SocketResponseException
{
    public SubdomainGeneratorException()
    {
    }
        
    public SubdomainGeneratorException(string message)
        : base(message)
    {
    }
        
    public SubdomainGeneratorException(SubdomainGeneratorError error)
        : base(error)
    {
        // With a null error the base leaves Instance and Code unset and this constructor returns
        // as well, so Name and ErrorData stay null; the message-only constructors never set them.
        if (error is null) return;
        Name = error.Name;
        ErrorData = error.Data;
    }

    public SubdomainGeneratorException(string message, Exception? innerException)
        : base(message, innerException)
    {
    }

    public SubdomainGeneratorException(SubdomainGeneratorError error, Exception? innerException)
        : base(error, innerException)
    {
        if (error is null) return;
        Name = error.Name;
        ErrorData = error.Data;
    }

    public string? Name { get; }

    public IDeferredObject? ErrorData { get; }
}
