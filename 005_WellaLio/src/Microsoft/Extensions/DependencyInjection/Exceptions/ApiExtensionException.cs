/*
 * Base exception for extension errors that can carry an extension Name. The name survives binary
 * serialization: GetObjectData writes it with TryAddValue, which skips a null name, and the
 * serialization constructor reads it back with GetStringOrDefault, which returns null when the
 * entry is absent.
 */
using System.Runtime.Serialization;

namespace Microsoft.Extensions.DependencyInjection.Exceptions;

public class ApiExtensionException : Exception
{
    public ApiExtensionException() { }

    protected ApiExtensionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
        Name = info.GetStringOrDefault(nameof(Name));
    }

    public ApiExtensionException(string message) : base(message) { }

    public ApiExtensionException(string name, string message) : base(message)
    {
        Name = name;
    }

    public ApiExtensionException(string message, Exception innerException) : base(message, innerException) { }

    public ApiExtensionException(string name, string message, Exception innerException) : base(message, innerException)
    {
        Name = name;
    }

    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.TryAddValue(nameof(Name), Name);
    }

    /// <summary>
    /// Stays null when a constructor without a name argument was used.
    /// </summary>
    public string? Name { get; }
}
