/*
 * Exception for failed authentication that can carry the name of the authentication scheme
 * involved. The scheme survives serialization: GetObjectData stores it under the property's name
 * only when it is set, and the protected deserialization constructor restores it only if that
 * entry exists, so it otherwise stays null.
 */
using System.Runtime.Serialization;

namespace WellaLio.API.Authentication;

[Serializable]
public class AuthenticationException : Exception
{
    /// <summary>
    /// Read when the parameterless constructor runs, so a reassigned value affects only exceptions
    /// created afterwards.
    /// </summary>
    public static string DefaultMessage = "Authentication failed.";

    public AuthenticationException() : this(DefaultMessage)
    {
    }

    public AuthenticationException(string message) : base(message)
    {
    }

    public AuthenticationException(string message, string authenticationScheme) : this(message, authenticationScheme, null)
    {

    }

    public AuthenticationException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public AuthenticationException(string message, string authenticationScheme, Exception innerException) : base(message, innerException)
    {
        AuthenticationScheme = authenticationScheme;
    }

    protected AuthenticationException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        // Scans every stored entry instead of reading the value directly, since the entry is
        // absent whenever the scheme was null.
        var enumerator = info.GetEnumerator();
        while(enumerator.MoveNext())
        {
            var entry = enumerator.Current;
            if(entry.Name == nameof(AuthenticationScheme))
                AuthenticationScheme = (string)entry.Value;
        }
    }

    public string? AuthenticationScheme { get; }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);

        if (AuthenticationScheme is not null)
        {
            info.AddValue(nameof(AuthenticationScheme), AuthenticationScheme);
        }
    }
}
