/*
 * Response error for a subdomain that is already in use. Every constructor forwards unchanged to
 * SocketResponseException, so the message, Instance and Code come from the given Error or text.
 */
using System.Runtime.Serialization;

namespace CyroRex.Expose.Net.Client.Exceptions;

[Serializable]
public class SubdomainTakenException : SocketResponseException
{
    public SubdomainTakenException()
    {
    }
        
    public SubdomainTakenException(string message)
        : base(message)
    {
    }
        
    public SubdomainTakenException(Error error) 
        : base(error)
    {
    }
        
    public SubdomainTakenException(string message, Exception? innerException)
        : base(message, innerException)
    {
    }
        
    public SubdomainTakenException(Error error, Exception? innerException)
        : base(error, innerException)
    {
    }
        
    /// <summary>
    /// Delegates entirely to the base, which restores Instance and Code from the serialized
    /// entries.
    /// </summary>
    protected SubdomainTakenException(SerializationInfo info, StreamingContext context) 
        : base(info, context)
    {
    }
}
