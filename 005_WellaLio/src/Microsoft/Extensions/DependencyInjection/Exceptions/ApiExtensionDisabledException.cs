/*
 * Exception for a disabled extension, built on ApiExtensionException; the constructor that takes a
 * name stores it in the base Name property and also puts it into the message.
 */
namespace Microsoft.Extensions.DependencyInjection.Exceptions;

public class ApiExtensionDisabledException : ApiExtensionException
{
    private const string DefaultMessage = "Extension is disabled.";
    private const string DefaultMessageFormat = "Extension '{0}' is disabled.";

    public ApiExtensionDisabledException() : base(GetMessage()) { }

    public ApiExtensionDisabledException(string name) : base(name, GetMessage(name)) { }

    protected ApiExtensionDisabledException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }

    /// <summary>
    /// A null or empty name gives the fixed message; otherwise the name is formatted in, so "auth"
    /// gives "Extension 'auth' is disabled.".
    /// </summary>
    private static string GetMessage(string? name = default)
    {
        return string.IsNullOrEmpty(name)
            ? DefaultMessage
            : string.Format(DefaultMessageFormat, name);
    }
}
