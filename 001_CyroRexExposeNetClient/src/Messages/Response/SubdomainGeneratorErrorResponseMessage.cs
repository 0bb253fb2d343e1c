/*
 * Error response carrying subdomain generator error data, for which the success check always
 * fails.
 */
using CyroRex.Expose.Net.Client.Exceptions;

namespace CyroRex.Expose.Net.Client.Messages.Response;

public sealed class SubdomainGeneratorErrorResponseMessage
    : ErrorResponseMessage<SubdomainGeneratorError>
{
    public SubdomainGeneratorErrorResponseMessage()
        : base("subdomainGeneratorError")
    {
    }

    /// <summary>
    /// Always throws, turning the received payload into a SubdomainGeneratorException.
    /// </summary>
    internal override void EnsureSuccess()
    {
        throw new SubdomainGeneratorException(Data);
    }
}
