/*
 * Describes one usage change: when it happened, for which subdomain and transport type, and the
 * ProxyUsageUpdate itself. Printing, hashing, equality and deconstruction are written out by hand.
 * Equality compares Update through its virtual Equals, so events match only when their updates
 * have the same concrete type and values.
 */
using CyroRex.Expose.Net.Subdomains;
using System;
using System.Collections.Generic;
using System.Text;

namespace CyroRex.Expose.Net.ProxyUsages;

public sealed record ProxyUsageUpdateEvent( DateTime UpdateTime, SubdomainName SubdomainName, ExposeTransportType TransportType, ProxyUsageUpdate Update )
{
    private Type EqualityContract => typeof( ProxyUsageUpdateEvent );

    public override string ToString()
    {
        var sb = new StringBuilder();
        sb.Append( "ProxyUsageUpdateEvent" );
        sb.Append( " { " );

        if( PrintMembers( sb ) )
        {
            sb.Append( ' ' );
        }
        sb.Append( '}' );

        return sb.ToString();
    }

    /// <summary>
    /// UpdateTime goes through StringBuilder.Append(object), so its text follows the current
    /// culture, and Update prints in its own record form inside this one.
    /// </summary>
    private bool PrintMembers( StringBuilder sb )
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        sb.Append( "UpdateTime = " );
        sb.Append( UpdateTime );
        sb.Append( ", SubdomainName = " );
        sb.Append( SubdomainName );
        sb.Append( ", TransportType = " );
        sb.Append( TransportType );
        sb.Append( ", Update = " );
        sb.Append( Update );

        return true;
    }

    public override int GetHashCode()
    {
        int hashCode = EqualityComparer<Type>.Default.GetHashCode( EqualityContract );
        hashCode = hashCode * -1521134295 + EqualityComparer<DateTime>.Default.GetHashCode( UpdateTime );
        hashCode = hashCode * -1521134295 + EqualityComparer<SubdomainName>.Default.GetHashCode( SubdomainName );
        hashCode = hashCode * -1521134295 + EqualityComparer<ExposeTransportType>.Default.GetHashCode( TransportType );
        hashCode = hashCode * -1521134295 + EqualityComparer<ProxyUsageUpdate>.Default.GetHashCode( Update );
        return hashCode;
    }

    /// <summary>
    /// DateTime equality compares ticks and ignores Kind, so a UTC time and a local time with the
    /// same ticks count as equal here.
    /// </summary>
    public bool Equals( ProxyUsageUpdateEvent? other )
    {
        return (object)this == other ||
            ( (object?)other != null && EqualityContract == other.EqualityContract &&
            EqualityComparer<DateTime>.Default.Equals( UpdateTime, other.UpdateTime ) &&
            EqualityComparer<SubdomainName>.Default.Equals( SubdomainName, other.SubdomainName ) &&
            EqualityComparer<ExposeTransportType>.Default.Equals( TransportType, other.TransportType ) &&
            EqualityComparer<ProxyUsageUpdate>.Default.Equals( Update, other.Update ) );
    }

    /// <summary>
    /// Enables positional deconstruction such as var (time, subdomain, transport, update) = evt.
    /// </summary>
    public void Deconstruct( out DateTime UpdateTime, out SubdomainName SubdomainName, out ExposeTransportType TransportType, out ProxyUsageUpdate Update )
    {
        UpdateTime = this.UpdateTime;
        SubdomainName = this.SubdomainName;
        TransportType = this.TransportType;
        Update = this.Update;
    }
}
