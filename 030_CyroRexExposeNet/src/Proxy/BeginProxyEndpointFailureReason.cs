/*
 * Defines the failure reason for a proxy endpoint that could not begin, always tagged
 * BeginProxyError. The base record's JSON subtype mapping selects this type for that code, and
 * hashing and equality defer to the base.
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Proxy;

public sealed record BeginProxyEndpointFailureReason
    : ProxyFailureReason
{
    protected override Type EqualityContract => typeof( BeginProxyEndpointFailureReason );

    /// <summary>
    /// Marked for JSON, so deserialization uses this message form; the exception form suits
    /// in-process use, since the base excludes Exception from JSON.
    /// </summary>
    [JsonConstructor]
    public BeginProxyEndpointFailureReason( string? message = null )
        : base(
            code: ProxyFailureReasonCode.BeginProxyError,
            message: message,
            exception: null,
            data: null )
    {
    }

    public BeginProxyEndpointFailureReason( Exception? exception = null )
        : base(
            code: ProxyFailureReasonCode.BeginProxyError,
            message: exception?.Message,
            exception: exception,
            data: null )
    {
    }

    /// <summary>
    /// Prints the base's record-style member list, e.g. "BeginProxyEndpointFailureReason { Code =
    /// BeginProxyError, ... }", instead of the base's short "Code (n): message" form.
    /// </summary>
    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append( "BeginProxyEndpointFailureReason" );
        builder.Append( " { " );

        if( PrintMembers( builder ) )
        {
            builder.Append( ' ' );
        }
        builder.Append( '}' );

        return builder.ToString();
    }

    protected override bool PrintMembers( StringBuilder builder )
    {
        return base.PrintMembers( builder );
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public bool Equals( BeginProxyEndpointFailureReason? other )
    {
        return (object)this == other || base.Equals( (ProxyFailureReason?)other );
    }
}
