/*
 * Exception type deriving directly from Exception, outside the ResponseException hierarchy.
 */
namespace CyroRex.Expose.Net.Exceptions;

public class ClientException : Exception
{
    public ClientException() { }
    public ClientException(string message) : base(message) { }
    public ClientException(string message, Exception innerException) : base(message, innerException) { }
}
