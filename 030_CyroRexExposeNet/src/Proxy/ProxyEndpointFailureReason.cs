/*
 * Defines the failure reason for an endpoint error: the code is fixed to EndpointError, exception
 * and data are always null, and only a message and metadata are supplied. Printing, hashing and
 * equality defer to the base record, whose EqualityContract check keeps it unequal to other
 * subtypes with identical fields.
 */
using CyroRex.Metadata;
using System;
using System.Text;

namespace CyroRex.Expose.Net.Proxy;

public sealed record ProxyEndpointFailureReason
    : ProxyFailureReason
{
    protected override Type EqualityContract => typeof( ProxyEndpointFailureReason );

    /// <summary>
    /// A null meta becomes ReadOnlyMeta.Empty in the base constructor.
    /// </summary>
    public ProxyEndpointFailureReason(
        string? message = null,
        ReadOnlyMeta? meta = null )
        : base(
            code: ProxyFailureReasonCode.EndpointError,
            message: message,
            exception: null,
            data: null,
            meta: meta )
    {
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append( "ProxyEndpointFailureReason" );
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

    public bool Equals( ProxyEndpointFailureReason? other )
    {
        return (object)this == other || base.Equals( (ProxyFailureReason?)other );
    }
}
