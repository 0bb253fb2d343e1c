/*
 * Exception type with the three standard constructors plus the serialization constructor; it
 * carries no data beyond message and inner exception, all passed straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace CyroRex.Expose.Net.Licensing.Organizations;

[Serializable]
public class CustomSubdomainNotAllowedException: Exception
{
    public CustomSubdomainNotAllowedException()
        : base() { }

    public CustomSubdomainNotAllowedException(string? message) 
        : base(message) { }

    public CustomSubdomainNotAllowedException(string? message, Exception? innerException)
        : base(message, innerException) { }

    protected CustomSubdomainNotAllowedException(SerializationInfo info, StreamingContext context)
        : base(info, context) { }
}
