/*
 * Client error that records the server URI it concerns, next to the usual message and inner
 * exception, and carries that URI through binary serialization.
 */
using System.Runtime.Serialization;

namespace CyroRex.Expose.Net.Client.Exceptions;

[Serializable]
public class ExposeClientException : Exception
{
    public ExposeClientException(Uri serverUri)
        : this(serverUri, null)
    {
    }
        
    public ExposeClientException(Uri serverUri, string? message)
        : this(serverUri, message, null)
    {
    }
        
    public ExposeClientException(Uri serverUri, string? message, Exception? innerException)
        : base(message, innerException)
    {
        ServerUri = serverUri;
    }
        
    protected ExposeClientException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        // Walks every entry and keeps the last one named ServerUri; any other name leaves the
        // current value, so ServerUri stays null when that entry is absent.
        foreach (var serializationInfo in info)
        {
            ServerUri = serializationInfo.Name switch
            {
                nameof(ServerUri) => (Uri)serializationInfo.Value!,
                _ => ServerUri,
            };
        }
    }
        
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);

        // Writes no entry when ServerUri is null, and the deserializing constructor then leaves it
        // null.
        if (ServerUri is not null)
        {   
            info.AddValue(nameof(ServerUri), ServerUri);
        }
    }
        
    public Uri ServerUri { get; }
}
