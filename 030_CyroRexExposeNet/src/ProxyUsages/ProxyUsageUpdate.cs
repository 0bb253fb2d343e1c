/*
 * Roots the usage-update records: each concrete update must supply Inverse, and this level adds
 * only its EqualityContract to equality and hashing, leaving derived records to add their own
 * members.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CyroRex.Expose.Net.ProxyUsages;

public abstract record ProxyUsageUpdate
{
    public abstract ProxyUsageUpdate Inverse();

    protected virtual Type EqualityContract => typeof( ProxyUsageUpdate );

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append( "ProxyUsageUpdate" );
        builder.Append( " { " );

        if( PrintMembers( builder ) )
        {
            builder.Append( ' ' );
        }
        builder.Append( '}' );

        return builder.ToString();
    }

    /// <summary>
    /// Returns false, so ToString prints "ProxyUsageUpdate { }" with no member list and no extra
    /// space.
    /// </summary>
    protected virtual bool PrintMembers( StringBuilder builder )
    {
        return false;
    }

    public override int GetHashCode()
    {
        return EqualityComparer<Type>.Default.GetHashCode( EqualityContract );
    }

    public virtual bool Equals( ProxyUsageUpdate? other )
    {
        return (object)this == other || ( (object?)other != null && EqualityContract == other.EqualityContract );
    }

    /// <summary>
    /// Copies nothing, since this level holds no state.
    /// </summary>
    protected ProxyUsageUpdate( ProxyUsageUpdate original )
    {
    }

    protected ProxyUsageUpdate()
    {
    }
}
