// Stand-in for the Expose tunnel server (no server is in the repository): just enough for the
// Expose.Net client (part 013) to get its hub access token, authenticate on the hub, and receive and
// complete proxied requests over SignalR or over the long-polling HTTP stream. Requests to
// <subdomain>.<BaseHost> on this server go through the tunnel of that subdomain.
using System.Collections.Concurrent;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Channels;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ExposeServerStandIn;

public sealed class ExposeServerOptions
{
    /// <summary>Requests to &lt;subdomain&gt;.&lt;BaseHost&gt; are tunnelled.</summary>
    public string BaseHost { get; set; } = "localhost";

    /// <summary>The one API key pair this server accepts (NWS4-signed requests).</summary>
    public string PublicKey { get; set; } = "";

    public string PrivateKey { get; set; } = "";

    public int RequestTimeoutSeconds { get; set; } = 30;
}

public static class Program
{
    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args, Action<WebApplicationBuilder>? configure = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        builder.Services.Configure<ExposeServerOptions>(builder.Configuration.GetSection("ExposeServer"));
        builder.Services.AddSingleton<Tunnels>();
        builder.Services.AddSignalR().AddNewtonsoftJsonProtocol();
        configure?.Invoke(builder);

        var app = builder.Build();
        app.UseWebSockets();

        // Public side: requests for a shared subdomain go through its tunnel.
        app.Use(async (context, next) =>
        {
            var tunnels = context.RequestServices.GetRequiredService<Tunnels>();
            var baseHost = tunnels.Options.BaseHost;
            var host = context.Request.Host.Host;
            if (host.EndsWith("." + baseHost, StringComparison.OrdinalIgnoreCase))
            {
                await tunnels.ProxyAsync(context, host[..^(baseHost.Length + 1)]);
                return;
            }
            await next();
        });

        // The hub takes the token issued by the access-token endpoint.
        app.Use(async (context, next) =>
        {
            if (context.Request.Path.StartsWithSegments("/hubs/main"))
            {
                // The .NET client sends it as a bearer header, browsers in the query string.
                var authorization = context.Request.Headers.Authorization.ToString();
                var token = authorization.StartsWith("Bearer ", StringComparison.Ordinal)
                    ? authorization["Bearer ".Length..]
                    : context.Request.Query["access_token"].ToString();
                if (!context.RequestServices.GetRequiredService<Tunnels>().IsHubToken(token))
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
            }
            await next();
        });

        app.MapHub<MainHub>("/hubs/main");

        app.MapGet("/api/v1.0/users/self/hubs/access-token", async (HttpContext context, Tunnels tunnels) =>
            await Nws4.VerifyAsync(context, tunnels.Options)
                ? Results.Content(new JObject { ["tokenType"] = "Bearer", ["token"] = tunnels.IssueHubToken() }.ToString(Formatting.None), "application/json")
                : Unauthenticated());

        app.MapGet("/api/v1.0/proxy", async (HttpContext context, Tunnels tunnels) =>
        {
            if (!await Nws4.VerifyAsync(context, tunnels.Options))
            {
                await Unauthenticated().ExecuteAsync(context);
                return;
            }
            await tunnels.RunLongPollingTunnelAsync(context);
        });

        app.MapPost("/api/v2.0/proxy/complete", async (HttpContext context, Tunnels tunnels) =>
        {
            if (!await Nws4.VerifyAsync(context, tunnels.Options)) return Unauthenticated();
            var dto = JObject.Parse(await ReadBodyAsync(context));
            return tunnels.Complete(dto) ? Results.NoContent() : Results.NotFound();
        });

        app.MapPost("/api/v1.0/proxy/fail", async (HttpContext context, Tunnels tunnels) =>
        {
            if (!await Nws4.VerifyAsync(context, tunnels.Options)) return Unauthenticated();
            var dto = JObject.Parse(await ReadBodyAsync(context));
            return tunnels.Fail(dto) ? Results.NoContent() : Results.NotFound();
        });

        return app;
    }

    private static IResult Unauthenticated() =>
        Results.Content(new JObject { ["title"] = "Not authenticated", ["status"] = 401, ["errorCode"] = "system.unauthenticated" }.ToString(Formatting.None),
            "application/problem+json", statusCode: 401);

    private static async Task<string> ReadBodyAsync(HttpContext context)
    {
        context.Request.EnableBuffering();
        using var reader = new StreamReader(context.Request.Body, Encoding.UTF8, leaveOpen: true);
        var text = await reader.ReadToEndAsync();
        context.Request.Body.Position = 0;
        return text;
    }
}

/// <summary>
/// The open tunnels by subdomain, the issued hub tokens and the proxied requests waiting for their
/// answer.
/// </summary>
public sealed class Tunnels
{
    private readonly ConcurrentDictionary<string, Tunnel> _bySubdomain = new(StringComparer.OrdinalIgnoreCase);
    private readonly ConcurrentDictionary<string, Pending> _pending = new();
    private readonly ConcurrentDictionary<string, bool> _hubTokens = new();
    private readonly IHubContext<MainHub> _hub;
    private readonly ILogger<Tunnels> _logger;
    private int _lastRequestNo;

    public Tunnels(Microsoft.Extensions.Options.IOptions<ExposeServerOptions> options, IHubContext<MainHub> hub, ILogger<Tunnels> logger)
    {
        Options = options.Value;
        _hub = hub;
        _logger = logger;
    }

    public ExposeServerOptions Options { get; }

    public string IssueHubToken()
    {
        var token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(24));
        _hubTokens[token] = true;
        return token;
    }

    public bool IsHubToken(string token) => token.Length > 0 && _hubTokens.ContainsKey(token);

    /// <summary>
    /// Opens tunnels for the subdomains; null when a subdomain is already taken by another tunnel.
    /// </summary>
    public string? TryOpen(IEnumerable<string> subdomains, Tunnel tunnel)
    {
        foreach (var subdomain in subdomains)
        {
            var current = _bySubdomain.GetOrAdd(subdomain, tunnel);
            if (!ReferenceEquals(current, tunnel) && current.Owner != tunnel.Owner)
            {
                return subdomain;
            }
            _bySubdomain[subdomain] = tunnel;
            _logger.LogInformation("Tunnel open for {Subdomain} to {SharedUrl}", subdomain, tunnel.SharedUrl);
        }
        return null;
    }

    public void CloseAll(string owner)
    {
        foreach (var entry in _bySubdomain.Where(e => e.Value.Owner == owner).ToList())
        {
            _bySubdomain.TryRemove(entry);
            _logger.LogInformation("Tunnel closed for {Subdomain}", entry.Key);
        }
    }

    public async Task ProxyAsync(HttpContext context, string subdomain)
    {
        if (!_bySubdomain.TryGetValue(subdomain, out var tunnel))
        {
            await WriteProblemAsync(context, 502, "proxy.tunnelNotFound", $"Tunnel for subdomain \"{subdomain}\" was not found");
            return;
        }

        var requestNo = (ushort)Interlocked.Increment(ref _lastRequestNo);
        var id = $"{requestNo:D5}-{Guid.NewGuid()}";
        var secret = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
        var pending = new Pending(subdomain, secret);
        _pending[id] = pending;

        try
        {
            var payload = new JObject
            {
                ["Subdomain"] = subdomain,
                ["Id"] = id,
                ["Request"] = await ToTunnelRequestAsync(context),
                ["SharedUrl"] = tunnel.SharedUrl,
                ["Secret"] = secret,
            };

            if (tunnel.HubConnectionId is { } connectionId)
            {
                await _hub.Clients.Client(connectionId).SendAsync("BeginProxy2Async", payload, context.RequestAborted);
            }
            else
            {
                await tunnel.Messages!.Writer.WriteAsync(new JObject { ["Name"] = "bp2", ["Payload"] = payload }.ToString(Formatting.None), context.RequestAborted);
            }

            var response = await pending.Answer.Task.WaitAsync(TimeSpan.FromSeconds(Options.RequestTimeoutSeconds), context.RequestAborted);
            await WriteResponseAsync(context, response);
        }
        catch (TimeoutException)
        {
            await WriteProblemAsync(context, 504, "proxy.general", "The tunnel did not answer in time");
        }
        catch (ProxyFailedException ex)
        {
            await WriteProblemAsync(context, 502, "proxy.general", ex.Message);
        }
        finally
        {
            _pending.TryRemove(id, out _);
        }
    }

    public bool Complete(JObject dto)
    {
        if (!TryTake(dto, out var pending)) return false;
        return pending.Answer.TrySetResult((JObject)dto.Get("Response")!);
    }

    public bool Fail(JObject dto)
    {
        if (!TryTake(dto, out var pending)) return false;
        return pending.Answer.TrySetException(new ProxyFailedException("The shared service failed: " + (dto.Get("Reason")?.Get("Message")?.ToString() ?? "no reason")));
    }

    private bool TryTake(JObject dto, out Pending pending)
    {
        var id = dto.Get("RequestId")?.ToString() ?? "";
        if (_pending.TryGetValue(id, out pending!) &&
            string.Equals(pending.Subdomain, dto.Get("Subdomain")?.ToString(), StringComparison.OrdinalIgnoreCase) &&
            pending.Secret == dto.Get("Secret")?.ToString())
        {
            return true;
        }
        _logger.LogWarning("Answer for unknown request {RequestId}", id);
        return false;
    }

    /// <summary>
    /// Long polling: the client's GET stays open and receives one JSON message per line.
    /// </summary>
    public async Task RunLongPollingTunnelAsync(HttpContext context)
    {
        var sharedUrl = context.Request.Query["sharedUrl"].ToString();
        var subdomains = context.Request.Query["subdomains"].Where(s => !string.IsNullOrEmpty(s)).Select(s => s!).ToList();
        var owner = "poll:" + context.TraceIdentifier;
        var tunnel = new Tunnel(owner, sharedUrl, null, Channel.CreateUnbounded<string>());

        if (subdomains.Count == 0 || TryOpen(subdomains, tunnel) is { } taken)
        {
            CloseAll(owner);
            await WriteProblemAsync(context, 409, "proxy.subdomainInUse", "Subdomain is missing or already in use");
            return;
        }

        try
        {
            context.Response.ContentType = "application/x-ndjson";
            await context.Response.StartAsync(context.RequestAborted);
            await context.Response.Body.FlushAsync(context.RequestAborted);
            await foreach (var line in tunnel.Messages!.Reader.ReadAllAsync(context.RequestAborted))
            {
                await context.Response.WriteAsync(line + "\n", context.RequestAborted);
                await context.Response.Body.FlushAsync(context.RequestAborted);
            }
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            CloseAll(owner);
        }
    }

    private static async Task<JObject> ToTunnelRequestAsync(HttpContext context)
    {
        var request = context.Request;
        using var body = new MemoryStream();
        await request.Body.CopyToAsync(body, context.RequestAborted);

        var headers = new JArray();
        foreach (var header in request.Headers)
        {
            foreach (var value in header.Value)
            {
                headers.Add(new JObject { ["Name"] = header.Key, ["Value"] = value });
            }
        }
        headers.Add(new JObject { ["Name"] = "X-Forwarded-Host", ["Value"] = request.Host.Host });

        var rawTarget = context.Features.Get<IHttpRequestFeature>()?.RawTarget ?? request.Path.ToUriComponent();
        var queryStart = rawTarget.IndexOf('?');
        return new JObject
        {
            ["Method"] = request.Method,
            ["Scheme"] = request.Scheme,
            ["Host"] = request.Host.Host,
            ["Port"] = request.Host.Port ?? (request.IsHttps ? 443 : 80),
            ["Path"] = Uri.UnescapeDataString(queryStart < 0 ? rawTarget : rawTarget[..queryStart]),
            ["QueryString"] = queryStart < 0 ? "" : rawTarget[queryStart..],
            ["Version"] = request.Protocol.Replace("HTTP/", "", StringComparison.Ordinal),
            ["Headers"] = headers,
            ["Body"] = body.Length > 0 ? Convert.ToBase64String(body.ToArray()) : null,
        };
    }

    private static async Task WriteResponseAsync(HttpContext context, JObject response)
    {
        context.Response.StatusCode = response.Get("StatusCode")!.Value<int>();
        foreach (var header in response.Get("Headers") as JArray ?? new JArray())
        {
            var name = header.Get("Name")!.ToString();
            if (name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase) ||
                name.Equals("Connection", StringComparison.OrdinalIgnoreCase) ||
                name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }
            context.Response.Headers.Append(name, header.Get("Value")!.ToString());
        }

        var body = response.Get("Body")?.Type == JTokenType.String ? Convert.FromBase64String(response.Get("Body")!.ToString()) : Array.Empty<byte>();
        await context.Response.Body.WriteAsync(body, context.RequestAborted);
    }

    private static Task WriteProblemAsync(HttpContext context, int status, string errorCode, string title)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/problem+json";
        return context.Response.WriteAsync(new JObject { ["title"] = title, ["status"] = status, ["errorCode"] = errorCode }.ToString(Formatting.None));
    }

    private sealed record Pending(string Subdomain, string Secret)
    {
        public TaskCompletionSource<JObject> Answer { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    private sealed class ProxyFailedException(string message) : Exception(message);
}

/// <summary>
/// One client connection, either on the hub or on a long-polling stream.
/// </summary>
public sealed record Tunnel(string Owner, string SharedUrl, string? HubConnectionId, Channel<string>? Messages);

/// <summary>
/// The hub the client connects to with the token from the access-token endpoint.
/// </summary>
public sealed class MainHub : Hub
{
    private readonly Tunnels _tunnels;

    public MainHub(Tunnels tunnels)
    {
        _tunnels = tunnels;
    }

    public JObject AuthenticateAsync(JObject request)
    {
        var subdomains = (request.Get("Subdomains") as JArray ?? new JArray()).Select(s => s.ToString()).Where(s => s.Length > 0).ToList();
        if (subdomains.Count == 0)
        {
            return new JObject { ["IsSuccessful"] = false, ["Error"] = new JObject { ["Message"] = "A subdomain is required." } };
        }

        var owner = "hub:" + Context.ConnectionId;
        var taken = _tunnels.TryOpen(subdomains, new Tunnel(owner, request.Get("SharedUrl")?.ToString() ?? "", Context.ConnectionId, null));
        if (taken is not null)
        {
            _tunnels.CloseAll(owner);
            return new JObject
            {
                ["IsSuccessful"] = false,
                ["Error"] = new JObject { ["Subdomains"] = new JArray(new JObject { ["SubdomainName"] = taken, ["Reason"] = -4 }) },
            };
        }

        return new JObject { ["IsSuccessful"] = true };
    }

    public void CompleteProxy2Async(JObject dto) => _tunnels.Complete(dto);

    public void FailProxyAsync(JObject dto) => _tunnels.Fail(dto);

    public override Task OnDisconnectedAsync(Exception? exception)
    {
        _tunnels.CloseAll("hub:" + Context.ConnectionId);
        return base.OnDisconnectedAsync(exception);
    }
}

/// <summary>
/// The client's JSON may name properties in camel case (SignalR) or Pascal case (HTTP).
/// </summary>
public static class JsonExtensions
{
    public static JToken? Get(this JToken token, string name) =>
        token is JObject jsonObject ? jsonObject.GetValue(name, StringComparison.OrdinalIgnoreCase) : null;
}

/// <summary>
/// Checks the NWS4-HMAC-SHA256 Authorization header the client signs its API requests with.
/// </summary>
public static class Nws4
{
    private const string Scheme = "NWS4-HMAC-SHA256";

    public static async Task<bool> VerifyAsync(HttpContext context, ExposeServerOptions options)
    {
        var authorization = context.Request.Headers.Authorization.ToString();
        if (!authorization.StartsWith(Scheme + " ", StringComparison.Ordinal)) return false;

        var fields = authorization[(Scheme.Length + 1)..].Split(',')
            .Select(p => p.Split('=', 2)).Where(p => p.Length == 2)
            .ToDictionary(p => p[0].Trim(), p => p[1].Trim());
        if (!fields.TryGetValue("Credential", out var publicKey) || publicKey != options.PublicKey ||
            !fields.TryGetValue("SignedHeaders", out var signedHeaders) ||
            !fields.TryGetValue("Signature", out var signature))
        {
            return false;
        }

        context.Request.EnableBuffering();
        using var body = new MemoryStream();
        await context.Request.Body.CopyToAsync(body);
        context.Request.Body.Position = 0;
        var contentSha256 = Convert.ToHexStringLower(SHA256.HashData(body.ToArray()));
        if (context.Request.Headers["X-ND-Content-SHA256"].ToString() != contentSha256) return false;

        var timestamp = context.Request.Headers["X-ND-Date"].ToString();
        if (!DateTime.TryParseExact(timestamp, "yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var time) ||
            Math.Abs((DateTime.UtcNow - time).TotalMinutes) > 5)
        {
            return false;
        }

        var names = signedHeaders.Split(';');
        var canonicalHeaders = string.Concat(names.Select(n => $"{n}:{context.Request.Headers[n].ToString().Trim()}\n"));
        var rawTarget = context.Features.Get<IHttpRequestFeature>()?.RawTarget ?? "/";
        var queryStart = rawTarget.IndexOf('?');
        var path = queryStart < 0 ? rawTarget : rawTarget[..queryStart];
        var query = queryStart < 0 ? "" : rawTarget[(queryStart + 1)..];
        var canonicalQuery = string.Join("&", query.Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Split('=', 2)).Select(p => (Name: p[0], Value: p.Length > 1 ? p[1] : ""))
            .OrderBy(p => p.Name, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal)
            .Select(p => p.Name + "=" + p.Value));

        var canonicalRequest = $"{context.Request.Method.ToUpperInvariant()}\n{path}\n{canonicalQuery}\n{canonicalHeaders}\n{signedHeaders}\n{contentSha256}";
        var stringToSign = $"{Scheme}\n{timestamp}\n{publicKey}\n{Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(canonicalRequest)))}";
        var signingKey = HMACSHA256.HashData(Encoding.UTF8.GetBytes("NWS4" + options.PrivateKey), Encoding.UTF8.GetBytes(timestamp[..8]));
        var expected = Convert.ToHexStringLower(HMACSHA256.HashData(signingKey, Encoding.UTF8.GetBytes(stringToSign)));

        return CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(signature));
    }
}
