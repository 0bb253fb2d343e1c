/*
 * Carries the expose settings in a serializable form, validates them, and moves them onto a live
 * ExposeOptions. Secrets travel with a pair of markers. Redact clears the private key and access
 * token but records whether each one existed. Populate copies a secret onto the target only when a
 * value is present, so a redacted object written back leaves the target's existing secrets in
 * place. The validator checks the same marker rules, and DeepClone goes through the copy
 * constructor, which gives the clone its own arrays and proxy.
 */
using System;
using System.Linq;
using System.Collections.Immutable;
using WellaLio.API.Expose.Authentication.AccessToken;
using WellaLio.API.Serialization.Converters;
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.API.Configuration;
using WellaLio.Validation;
using CyroRex.Expose.Net;
using CyroRex.Expose.Net.Subdomains;

namespace WellaLio.API.Expose;

internal sealed class ExposeOptionsDtoValidator : FluentValidator<ExposeOptionsDto>
{
    /// <summary>
    /// A single shared instance, built once with the rules set up in the constructor.
    /// </summary>
    public static ExposeOptionsDtoValidator Instance { get; } = new ExposeOptionsDtoValidator();
    
    public ExposeOptionsDtoValidator()
    {
        // Every rule is skipped while IsEnabled is false, so a disabled DTO passes with empty
        // names and keys.
        When(m => m.IsEnabled, () =>
        {
            RuleFor(m => m.SubdomainName).NotEmpty();
            RuleFor(m => m.PublicKey).NotEmpty();
            // A true marker allows an absent key, which keeps the existing one, but a present key
            // must be non-empty; a null marker skips both key rules.
            RuleFor(m => m.PrivateKey).NotEmpty().When(m => m.HasPrivateKey.GetValueOrDefault() && m.PrivateKey is not null);
            // A false marker says there is no private key, so any value sent along with it is
            // rejected.
            RuleFor(m => m.PrivateKey).Null().When(m => m.HasPrivateKey == false);
            // A token needs at least sixteen ASCII letters or digits: "abcd1234abcd1234" passes,
            // while fifteen characters or a hyphen fail; an empty token fails both rules.
            RuleFor(m => m.AccessToken).NotEmpty().Matches("^[0-9a-zA-Z]{16,}$").When(m => m.HasAccessToken.GetValueOrDefault() && m.AccessToken is not null);
            RuleFor(m => m.AccessToken).Null().When(m => m.HasAccessToken == false);
        });
    }
}

public sealed class ExposeOptionsDto : ApiExtensionOptionsDto
{
    /// <summary>
    /// These defaults apply when the JSON omits the property, because the object exists before any
    /// value is read into it.
    /// </summary>
    public ExposeServer Server { get; set; } = ExposeServer.Default;
    public ExposeTransportType TransportType { get; set; } = ExposeTransportType.WebSocket;

    public ExposeOptionsDto()
    {
        PublicKey = string.Empty;
        Reconnect = ExposeSocketClientOptions.DefaultReconnect;
        // ToArray gives each DTO its own array, so editing one DTO's intervals leaves the shared
        // defaults unchanged.
        ReconnectIntervals = ExposeSocketClientOptions.DefaultReconnectIntervals.ToArray();
        AccessTokenSource = AccessTokenAuthenticationOptions.DefaultAccessTokenSource;
        AccessTokenQueryStringKey = AccessTokenAuthenticationOptions.DefaultQueryStringKey;
        AccessTokenHeaderName = AccessTokenAuthenticationOptions.DefaultHeaderName;
        KeepAliveInterval = ExposeSocketClientOptions.DefaultKeepAliveInterval;
        HandshakeTimeout = ExposeSocketClientOptions.DefaultHandshakeTimeout;
        ServerTimeout = ExposeSocketClientOptions.DefaultServerTimeout;
        CloseTimeout = ExposeSocketClientOptions.DefaultCloseTimeout;
    }

    /// <summary>
    /// Value properties, strings and SubdomainName are assigned as they are, while the interval
    /// array and proxy are copied, so edits to the copy's array or proxy stay out of the source.
    /// </summary>
    public ExposeOptionsDto(ExposeOptionsDto dto)
        : base(dto)
    {
        Server = dto.Server;
        TransportType = dto.TransportType;
        SubdomainName = dto.SubdomainName;
        PublicKey = dto.PublicKey;
        PrivateKey = dto.PrivateKey;
        HasPrivateKey = dto.HasPrivateKey;
        AccessToken = dto.AccessToken;
        HasAccessToken = dto.HasAccessToken;
        Reconnect = dto.Reconnect;
        ReconnectIntervals = dto.ReconnectIntervals?.ToArray();
        AccessTokenSource = dto.AccessTokenSource;
        AccessTokenQueryStringKey = dto.AccessTokenQueryStringKey;
        AccessTokenHeaderName = dto.AccessTokenHeaderName;
        KeepAliveInterval = dto.KeepAliveInterval;
        HandshakeTimeout = dto.HandshakeTimeout;
        ServerTimeout = dto.ServerTimeout;
        CloseTimeout = dto.CloseTimeout;
        Proxy = dto.Proxy?.DeepClone();
    }
    
    [JsonConverter(typeof(TypeConverterJsonConverter<SubdomainName>))]
    public SubdomainName SubdomainName { get; set; }
    
    public string PublicKey { get; set; }
    
    public string PrivateKey { get; set; }
    /// <summary>
    /// Ignore drops a null marker from written JSON and skips a null one when reading, so an absent
    /// marker stays null.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? HasPrivateKey { get; set; }
    
    public string AccessToken { get; set; }
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? HasAccessToken { get; set; }
    
    public bool Reconnect { get; set; }
    public TimeSpan[] ReconnectIntervals { get; set; }
    
    public AccessTokenSource? AccessTokenSource { get; set; }
    public string AccessTokenQueryStringKey { get; set; }
    public string AccessTokenHeaderName { get; set; }
    
    public TimeSpan KeepAliveInterval { get; set; }
    public TimeSpan HandshakeTimeout { get; set; }
    public TimeSpan ServerTimeout { get; set; }
    public TimeSpan CloseTimeout { get; set; }
    public ExposeProxyOptions Proxy { get; set; }

    /// <summary>
    /// The ??= operator keeps a marker that is already set and derives one only when it is null;
    /// for example, PrivateKey "k" with no marker becomes HasPrivateKey true and PrivateKey null.
    /// The secrets are cleared on this instance itself.
    /// </summary>
    public void Redact()
    {
        HasPrivateKey ??= PrivateKey is not null;
        HasAccessToken ??= AccessToken is not null;

        PrivateKey = null;
        AccessToken = null;
    }
    
    public void Populate(ApiExtensionOptions options)
    {
        // IsEnabled is written before the type check, so it reaches the target even when the call
        // then throws.
        options.IsEnabled = IsEnabled;

        if (options is ExposeOptions typed)
        {
            typed.Server = Server;
            typed.TransportType = TransportType;
            typed.SubdomainName = SubdomainName;
            typed.PublicKey = PublicKey;
            // A null marker counts as true here. With a true marker and a null key, as after
            // Redact, the target keeps its current key. A false marker also leaves it unchanged,
            // so this path never assigns null to the target's key.
            if (HasPrivateKey.GetValueOrDefault(true) && PrivateKey is not null)
            {
                typed.PrivateKey = PrivateKey;
            }
            if (HasAccessToken.GetValueOrDefault(true) && AccessToken is not null)
            {
                typed.AccessToken = AccessToken;
            }
            typed.Reconnect = Reconnect;
            // The array and proxy are handed over as they are, so the target shares them with this
            // DTO.
            typed.ReconnectIntervals = ReconnectIntervals;
            typed.AccessTokenSource = AccessTokenSource;
            typed.AccessTokenQueryStringKey = AccessTokenQueryStringKey;
            typed.AccessTokenHeaderName = AccessTokenHeaderName;
            typed.KeepAliveInterval = KeepAliveInterval;
            typed.HandshakeTimeout = HandshakeTimeout;
            typed.ServerTimeout = ServerTimeout;
            typed.CloseTimeout = CloseTimeout;
            typed.Proxy = Proxy;
        }
        else
        {
            // Any other options type is refused.
            throw new NotSupportedException();
        }
    }

    public override ApiExtensionOptionsDto DeepClone()
    {
        return new ExposeOptionsDto(this);
    }
}
