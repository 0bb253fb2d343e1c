/*
 * Records upstream byte counts moved by a proxy transport, each count optional so an update can
 * report just one direction. Counts are given directly or measured from rate-limit measurables,
 * and Inverse yields the same update with the counts negated. Equality and hashing extend the base
 * record's type check with both counts.
 */
using CyroRex.Expose.Net.RateLimiting;
using CyroRex.Settings;
using System;
using System.Collections.Generic;
using System.Text;

namespace CyroRex.Expose.Net.ProxyUsages;

public sealed record ProxyUpstreamDataTransportUpdate
    : ProxyUsageTransportUpdate
{
    private readonly Optional<long> _inByteCount;
    private readonly Optional<long> _outByteCount;

    protected override Type EqualityContract => typeof( ProxyUpstreamDataTransportUpdate );

    public ProxyUpstreamDataTransportUpdate( Optional<long> inByteCount = default, Optional<long> outByteCount = default )
    {
        _inByteCount = inByteCount;
        _outByteCount = outByteCount;
    }

    /// <summary>
    /// A null measurable gives an absent count with value 0; otherwise Measure is called once and
    /// its TotalSize becomes the present count.
    /// </summary>
    public ProxyUpstreamDataTransportUpdate( IRateLimitMeasurable? @in = null, IRateLimitMeasurable? @out = null )
    {
        _inByteCount = new Optional<long>( @in != null, @in == null ? 0 : @in.Measure().TotalSize );
        _outByteCount = new Optional<long>( @out != null, @out == null ? 0 : @out.Measure().TotalSize );
    }

    public Optional<long> InByteCount => _inByteCount;

    public Optional<long> OutByteCount => _outByteCount;

    /// <summary>
    /// Negates each count through Transform, e.g. in 1200 and out 300 become in -1200 and out -300.
    /// </summary>
    public override ProxyUsageUpdate Inverse()
    {
        return new ProxyUpstreamDataTransportUpdate(
            inByteCount: InByteCount.Transform( v => -v ),
            outByteCount: OutByteCount.Transform( v => -v ) );
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append( nameof( ProxyUpstreamDataTransportUpdate ) );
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
        if( base.PrintMembers( builder ) )
        {
            builder.Append( ", " );
        }
        builder.Append( "InByteCount = " );
        builder.Append( InByteCount );
        builder.Append( ", OutByteCount = " );
        builder.Append( OutByteCount );

        return true;
    }

    /// <summary>
    /// Chains the base hash, which covers only the EqualityContract, with both counts, using the
    /// same multiplier as the other records.
    /// </summary>
    public override int GetHashCode()
    {
        int result =
            base.GetHashCode() * -1521134295 +
            EqualityComparer<Optional<long>>.Default.GetHashCode( _inByteCount );
        result = result * -1521134295 + EqualityComparer<Optional<long>>.Default.GetHashCode( _outByteCount );
        return result;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so the counts are compared only after base.Equals has
    /// confirmed that other is non-null with the same EqualityContract, which is what lets other!
    /// be dereferenced.
    /// </summary>
    public bool Equals( ProxyUpstreamDataTransportUpdate? other )
    {
        return (object)this == other || base.Equals( (ProxyUsageTransportUpdate?)other ) &&
            EqualityComparer<Optional<long>>.Default.Equals( _inByteCount, other!._inByteCount ) &&
            EqualityComparer<Optional<long>>.Default.Equals( _outByteCount, other._outByteCount );
    }
}
