/*
 * Defines the failure reason for an endpoint service error, whose typed Data carries the HTTP
 * status and socket error details. The code is fixed to EndpointServiceError, metadata is always
 * ReadOnlyMeta.Empty, and the exception is always null.
 */
using CyroRex.Metadata;
using System;
using System.Text;

namespace CyroRex.Expose.Net.Proxy;

public sealed record ProxyEndpointServiceFailureReason
    : ProxyFailureReason<EndpointServiceErrorFailureReasonData>
{
    protected override Type EqualityContract => typeof( ProxyEndpointServiceFailureReason );

    public ProxyEndpointServiceFailureReason(
        EndpointServiceErrorFailureReasonData data,
        string? message = null )
        : base(
            code: ProxyFailureReasonCode.EndpointServiceError,
            message: message,
            exception: null,
            data: data,
            meta: ReadOnlyMeta.Empty )
    {
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append( "ProxyEndpointServiceFailureReason" );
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

    /// <summary>
    /// Reasons built from separately created data with the same StatusCode and SocketErrorCode
    /// compare equal, because the base compares Data through the data record's own value equality.
    /// </summary>
    public bool Equals( ProxyEndpointServiceFailureReason? other )
    {
        return (object)this == other || base.Equals( (ProxyFailureReason<EndpointServiceErrorFailureReasonData>?)other );
    }
}
