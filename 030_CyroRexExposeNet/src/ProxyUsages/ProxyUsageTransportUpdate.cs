/*
 * Adds an abstract level for transport-related usage updates with no members of its own. Printing,
 * hashing and equality pass straight to ProxyUsageUpdate, and a concrete record such as
 * ProxyUpstreamDataTransportUpdate overrides EqualityContract again and adds its own compared
 * members.
 */
using System;
using System.Text;

namespace CyroRex.Expose.Net.ProxyUsages;

public abstract record ProxyUsageTransportUpdate
    : ProxyUsageUpdate
{
    protected override Type EqualityContract => typeof( ProxyUsageTransportUpdate );

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append( nameof( ProxyUsageTransportUpdate ) );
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

    public virtual bool Equals( ProxyUsageTransportUpdate? other )
    {
        return (object)this == other || base.Equals( (ProxyUsageUpdate?)other );
    }

    protected ProxyUsageTransportUpdate( ProxyUsageTransportUpdate original )
        : base( original )
    {
    }

    protected ProxyUsageTransportUpdate()
    {
    }
}
