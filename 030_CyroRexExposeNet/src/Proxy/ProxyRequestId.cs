/*
 * Identifies a proxy request by a 16-bit counter paired with a GUID, printed as "NNNNN-guid" and
 * parsed back from that form. Next takes both parts under one static lock, so each counter value
 * is paired with the GUID generated in the same critical section. Equality, hashing and the == and
 * != operators compare both parts.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace CyroRex.Expose.Net.Proxy;

[TypeConverter( typeof( ProxyRequestIdTypeConverter ) )]
public readonly struct ProxyRequestId
    : IEquatable<ProxyRequestId>
{
    private static readonly object _syncRoot = new();
    private static readonly object _lastProxyRequestNumberSyncRoot = new();
    /// <summary>
    /// Process-wide counter shared by every Next call; it holds the last number handed out and
    /// starts at 0.
    /// </summary>
    private static UInt16 _lastProxyRequestNumber = UInt16.MinValue;

    public ProxyRequestId( UInt16 no, Guid id )
    {
        No = no;
        Id = id;
    }

    public UInt16 No { get; }

    public Guid Id { get; }

    public static ProxyRequestId Next()
    {
        lock( _syncRoot )
        {
            UInt16 no = NextNo();
            Guid id = SequentialGuidGenerator.Next();
            return new ProxyRequestId( no, id );
        }
    }

    /// <summary>
    /// Wraps without issuing 0: after 65535 the counter resets to 0 and is incremented, so the
    /// sequence runs 1, 2, ..., 65535, 1.
    /// </summary>
    private static UInt16 NextNo()
    {
        lock( _lastProxyRequestNumberSyncRoot )
        {
            if( _lastProxyRequestNumber == UInt16.MaxValue )
            {
                _lastProxyRequestNumber = UInt16.MinValue;
            }

            return _lastProxyRequestNumber = (UInt16)( _lastProxyRequestNumber + 1 );
        }
    }

    public override int GetHashCode()
    {
        return HashCode.Combine( No, Id );
    }

    public override bool Equals( Object? obj )
    {
        if( obj is ProxyRequestId id )
        {
            return Equals( id );
        }

        return false;
    }

    public bool Equals( ProxyRequestId other )
    {
        return Equals( this, other );
    }

    public static bool Equals( ProxyRequestId left, ProxyRequestId right )
    {
        return
            left.No == right.No &&
            left.Id == right.Id;
    }

    public static bool operator ==( ProxyRequestId left, ProxyRequestId right )
    {
        return left.Equals( right );
    }

    public static bool operator !=( ProxyRequestId left, ProxyRequestId right )
    {
        return !( left == right );
    }

    public override String ToString()
    {
        // D5 zero-pads the counter, so No 42 prints as "00042-" followed by the GUID in its
        // default hyphenated form.
        return $"{No:D5}-{Id}";
    }

    public static implicit operator String( ProxyRequestId value )
    {
        return value.ToString();
    }

    /// <summary>
    /// Splits at the first hyphen, which the numeric prefix cannot contain, so the GUID's own
    /// hyphens stay in the right part. The prefix must parse as a UInt16, so values above 65535
    /// fail, and value must be non-null.
    /// </summary>
    public static Boolean TryParse( String value, out ProxyRequestId id )
    {
        int index = value.IndexOf( "-", StringComparison.Ordinal );
        if( index != -1 &&
            UInt16.TryParse(
                value.Substring( 0, index ), NumberStyles.Integer,
                CultureInfo.InvariantCulture, out UInt16 no ) &&
            Guid.TryParse(
                value.Substring( index + 1, value.Length - index - 1 ),
                out Guid subId ) )
        {
            id = new ProxyRequestId( no, subId );
            return true;
        }

        id = default;
        return false;
    }

    public static ProxyRequestId Parse( String value )
    {
        if( !TryParse( value, out ProxyRequestId id ) )
        {
            throw new FormatException();
        }

        return id;
    }
}
