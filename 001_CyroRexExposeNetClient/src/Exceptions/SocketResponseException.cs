/*
 * Response error built from a server Error, taking its message, instance and numeric code. Both
 * extra fields survive serialization: GetObjectData writes only the ones that are non-null, and
 * the protected constructor reads them back by name, so a field that was never written comes back
 * null.
 */
using System.Runtime.Serialization;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Client.Exceptions;

[Serializable]
public class SocketResponseException : ResponseException
{
    public SocketResponseException()
    {
    }
        
    public SocketResponseException(string message)
        : base(message)
    {
    }
        
    public SocketResponseException(Error error)
        : this(error, null)
    {
    }

    public SocketResponseException(string message, Exception? innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// A null error gives the base a null message and returns early, leaving Instance and Code
    /// null.
    /// </summary>
    public SocketResponseException(Error error, Exception? innerException)
        : base(error?.Message, innerException)
    {
        if (error is null) return;
        Instance = error.Instance;
        Code = error.Code;
    }

    protected SocketResponseException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        Guard.IsNotNull(info);

        // Entry names other than Instance and Code, including those the base classes write, fall
        // through the switch and are ignored.
        foreach (var serializationInfo in info)
        {
            switch (serializationInfo.Name)
            {
                case nameof(Instance):
                    Instance = (string?)serializationInfo.Value;
                    break;
                case nameof(Code):
                    // Code is written as a plain int, and a boxed int unboxes into int? without
                    // error.
                    Code = (int?)serializationInfo.Value;
                    break;
            }
        }
    }
        
    public string? Instance { get; }

    public int? Code { get; }
        
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
            
        if (Instance is not null)
        {
            info.AddValue(nameof(Instance), Instance);
        }

        // Writes Code.Value rather than the nullable, so the stored entry is an int.
        if (Code is not null)
        {
            info.AddValue(nameof(Code), Code.Value);
        }
    }
}
