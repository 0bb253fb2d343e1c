/*
 * Live expose options backed by a single ExposeOptionsDto. Most properties read and write straight
 * through to it, and setting PrivateKey or AccessToken also sets the DTO's matching has-value
 * marker. DenyResponseMessageFactory is the one property kept outside the DTO, so neither the JSON
 * converter nor ToExposeOptionsDto carries it. CopyFrom copies the arrays and the proxy, while
 * Populate hands them to the target as they are. Equals and BuildHashCode cover the same
 * properties with matching string comparers.
 */
using System;
using System.Linq;
using WellaLio.API.Expose.Authentication.AccessToken;
using WellaLio.API.Serialization.Converters;
using Newtonsoft.Json;
using WellaLio.API.Configuration;
using CyroRex.Expose.Net;
using CyroRex.Expose.Net.Subdomains;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.Expose;

[JsonConverter(typeof(ExposeOptionsJsonConverter))]
public sealed class ExposeOptions : ApiExtensionOptions, IEquatable<ExposeOptions>
{
    /// <summary>
    /// The backing store for nearly every property; the JSON converter builds instances around a
    /// DTO it has just read.
    /// </summary>
    private readonly ExposeOptionsDto _data;
    
    /// <summary>
    /// Wraps the given DTO without copying it, so later changes to that DTO show through these
    /// options.
    /// </summary>
    internal ExposeOptions(ExposeOptionsDto data)
    {
        Guard.IsNotNull(data);

        _data = data;
    }

    public ExposeOptions()
        : this(new ExposeOptionsDto())
    {
    }

    /// <summary>
    /// Starts from a default DTO, which CopyFrom then overwrites with the source's values; a null
    /// source throws inside CopyFrom.
    /// </summary>
    public ExposeOptions(ExposeOptions options)
    {
        _data = new ExposeOptionsDto();

        CopyFrom(options);
    }
    
    public override bool IsEnabled
    {
        get => _data.IsEnabled;
        set => _data.IsEnabled = value;
    }

    public ExposeServer Server
    {
        get => _data.Server;
        set => _data.Server = value;
    }

    public ExposeTransportType TransportType
    {
        get => _data.TransportType;
        set => _data.TransportType = value;
    }

    [JsonConverter(typeof(TypeConverterJsonConverter<SubdomainName>))]
    public SubdomainName SubdomainName
    {
        get => _data.SubdomainName;
        set => _data.SubdomainName = value;
    }
    
    public string PublicKey
    {
        get => _data.PublicKey;
        set => _data.PublicKey = value;
    }
    
    public string PrivateKey
    {
        get => _data.PrivateKey;
        set
        {
            _data.PrivateKey = value;
            // Keeps the marker in step with the value: null gives HasPrivateKey false, and any
            // string, even an empty one, gives true. The DTO's Populate and validator both read
            // this marker.
            _data.HasPrivateKey = value is not null;
        }
    }

    public string AccessToken
    {
        get => _data.AccessToken;
        set
        {
            _data.AccessToken = value;
            _data.HasAccessToken = value is not null;
        }
    }

    public bool Reconnect
    {
        get => _data.Reconnect;
        set => _data.Reconnect = value;
    }

    public TimeSpan[] ReconnectIntervals
    {
        get => _data.ReconnectIntervals;
        set => _data.ReconnectIntervals = value;
    }

    public AccessTokenSource? AccessTokenSource
    {
        get => _data.AccessTokenSource;
        set => _data.AccessTokenSource = value;
    }
    
    public string AccessTokenQueryStringKey
    {
        get => _data.AccessTokenQueryStringKey;
        set => _data.AccessTokenQueryStringKey = value;
    }

    public string AccessTokenHeaderName
    {
        get => _data.AccessTokenHeaderName;
        set => _data.AccessTokenHeaderName = value;
    }

    public TimeSpan KeepAliveInterval
    {
        get => _data.KeepAliveInterval;
        set => _data.KeepAliveInterval = value;
    }

    public TimeSpan HandshakeTimeout
    {
        get => _data.HandshakeTimeout;
        set => _data.HandshakeTimeout = value;
    }

    public TimeSpan ServerTimeout
    {
        get => _data.ServerTimeout;
        set => _data.ServerTimeout = value;
    }

    public TimeSpan CloseTimeout
    {
        get => _data.CloseTimeout;
        set => _data.CloseTimeout = value;
    }

    /// <summary>
    /// Stored on this object rather than in the DTO, so it is not written to JSON and is absent
    /// from the DTOs that ToExposeOptionsDto returns.
    /// </summary>
    public DenyResponseMessageFactoryAsyncDelegate? DenyResponseMessageFactory { get; set; }

    public ExposeProxyOptions Proxy
    {
        get => _data.Proxy;
        set => _data.Proxy = value;
    }
    
    /// <summary>
    /// Returns a deep clone, so callers may redact or edit it without touching these options.
    /// </summary>
    internal ExposeOptionsDto ToExposeOptionsDto()
    {
        return (ExposeOptionsDto)_data.DeepClone();
    }
    
    protected override void BuildHashCode(HashCode hashCode)
    {
        hashCode.Add(Server);
        hashCode.Add(TransportType);
        hashCode.Add(SubdomainName);
        // The keys and token hash with ordinal comparers and the two access-token names with
        // case-insensitive ones, matching Equals; for example, header names "X-Token" and
        // "x-token" hash alike.
        hashCode.Add(PublicKey, StringComparer.Ordinal);
        hashCode.Add(PrivateKey, StringComparer.Ordinal);
        hashCode.Add(AccessToken, StringComparer.Ordinal);
        hashCode.Add(Reconnect);
        // Intervals are added one at a time in order; a null array and an empty array both add
        // nothing.
        if (ReconnectIntervals is not null)
        {
            foreach (var interval in ReconnectIntervals)
            {
                hashCode.Add(interval);
            }
        }
        hashCode.Add(AccessTokenSource);
        hashCode.Add(AccessTokenQueryStringKey, StringComparer.OrdinalIgnoreCase);
        hashCode.Add(AccessTokenHeaderName, StringComparer.OrdinalIgnoreCase);
        hashCode.Add(KeepAliveInterval);
        hashCode.Add(HandshakeTimeout);
        hashCode.Add(ServerTimeout);
        hashCode.Add(CloseTimeout);
        hashCode.Add(DenyResponseMessageFactory);
        hashCode.Add(Proxy);
    }

    /// <summary>
    /// Only ExposeOptions targets are accepted; any other type throws ArgumentException.
    /// </summary>
    public override void Populate(ApiExtensionOptions options)
    {
        if (options is not ExposeOptions typed)
        {
            throw new ArgumentException($"Expecting {nameof(ExposeOptions)} type", nameof(options));
        }
        
        Populate(typed);
    }
    
    /// <summary>
    /// Pushes these values onto the target after the base members. The interval array and proxy are
    /// passed by reference, so both objects share them afterwards. Setting PrivateKey and
    /// AccessToken goes through the target's setters, which also updates its markers.
    /// </summary>
    public void Populate(ExposeOptions options)
    {
        base.Populate(options);
        
        options.Server = Server;
        options.TransportType = TransportType;
        options.SubdomainName = SubdomainName;
        options.PublicKey = PublicKey;
        options.PrivateKey = PrivateKey;
        options.AccessToken = AccessToken;
        options.Reconnect = Reconnect;
        options.ReconnectIntervals = ReconnectIntervals;
        options.AccessTokenSource = AccessTokenSource;
        options.AccessTokenQueryStringKey = AccessTokenQueryStringKey;
        options.AccessTokenHeaderName = AccessTokenHeaderName;
        options.KeepAliveInterval = KeepAliveInterval;
        options.HandshakeTimeout = HandshakeTimeout;
        options.ServerTimeout = ServerTimeout;
        options.CloseTimeout = CloseTimeout;
        options.DenyResponseMessageFactory = DenyResponseMessageFactory;
        options.Proxy = Proxy;
    }
    
    public override void CopyFrom(ApiExtensionOptions options)
    {
        if (options is not ExposeOptions typed)
        {
            throw new ArgumentException($"Expecting {nameof(ExposeOptions)} type", nameof(options));
        }
        
        CopyFrom(typed);
    }
    
    /// <summary>
    /// Pulls values from the source through this object's setters and copies the interval array and
    /// proxy, so later edits to the source's array or proxy don't reach these options.
    /// </summary>
    public void CopyFrom(ExposeOptions options)
    {
        Guard.IsNotNull(options);
        
        base.CopyFrom(options);
        
        Server = options.Server;
        TransportType = options.TransportType;
        SubdomainName = options.SubdomainName;
        PublicKey = options.PublicKey;
        PrivateKey = options.PrivateKey;
        AccessToken = options.AccessToken;
        Reconnect = options.Reconnect;
        ReconnectIntervals = options.ReconnectIntervals?.ToArray();
        AccessTokenSource = options.AccessTokenSource;
        AccessTokenQueryStringKey = options.AccessTokenQueryStringKey;
        AccessTokenHeaderName = options.AccessTokenHeaderName;
        KeepAliveInterval = options.KeepAliveInterval;
        HandshakeTimeout = options.HandshakeTimeout;
        ServerTimeout = options.ServerTimeout;
        CloseTimeout = options.CloseTimeout;
        DenyResponseMessageFactory = options.DenyResponseMessageFactory;
        Proxy = options.Proxy?.DeepClone();
    }

    /// <summary>
    /// Reconnect is compared here and is part of the hash.
    /// </summary>
    public override bool Equals(ApiExtensionOptions other)
    {
        // A false base comparison ends the check at once; the remaining comparisons need other to
        // be an ExposeOptions.
        if (base.Equals(other))
        {
            if (other is ExposeOptions typed
                && ExposeServer.Equals(Server, typed.Server)
                && TransportType == typed.TransportType
                && StringComparer.Ordinal.Equals((string)SubdomainName, (string)typed.SubdomainName)
                && StringComparer.Ordinal.Equals(PublicKey, typed.PublicKey)
                && StringComparer.Ordinal.Equals(PrivateKey, typed.PrivateKey)
                && StringComparer.Ordinal.Equals(AccessToken, typed.AccessToken)
                && Reconnect == typed.Reconnect
                && Equals(ReconnectIntervals, typed.ReconnectIntervals)
                && AccessTokenSource == typed.AccessTokenSource
                && StringComparer.OrdinalIgnoreCase.Equals(AccessTokenQueryStringKey, typed.AccessTokenQueryStringKey)
                && StringComparer.OrdinalIgnoreCase.Equals(AccessTokenHeaderName, typed.AccessTokenHeaderName)
                && KeepAliveInterval == typed.KeepAliveInterval
                && HandshakeTimeout == typed.HandshakeTimeout
                && ServerTimeout == typed.ServerTimeout
                && CloseTimeout == typed.CloseTimeout
                && DenyResponseMessageFactory == typed.DenyResponseMessageFactory
                && ExposeProxyOptions.Equals(Proxy, typed.Proxy))
            {
                return true;
            }
        }
        
        return false;

        // Intervals must match element by element in order, so [1s, 5s] differs from [5s, 1s]; two
        // nulls match, but a null and an empty array do not.
        static bool Equals(TimeSpan[] left, TimeSpan[] right)
        {
            if (left == right)
            {
                return true;
            }

            if (left is null || right is null)
            {
                return false;
            }

            return left.AsSpan().SequenceEqual(right);
        }
    }

    public bool Equals(ExposeOptions other)
    {
        return Equals(this, other);
    }
    
    /// <summary>
    /// The cast makes the call bind to another overload; without it, Equals(left, right) would
    /// resolve to this method and call itself.
    /// </summary>
    public static new bool Equals(ExposeOptions left, ExposeOptions right)
    {
        return Equals((ApiExtensionOptions)left, right);
    }

    /// <summary>
    /// Clones through the copy constructor, so the arrays and proxy are copied while the factory
    /// delegate is shared.
    /// </summary>
    public override ApiExtensionOptions DeepClone()
    {
        return new ExposeOptions(this);
    }
}
