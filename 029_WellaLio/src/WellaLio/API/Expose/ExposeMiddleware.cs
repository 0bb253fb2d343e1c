using System;
using System.Net;
using System.Threading.Tasks;
using CommunityToolkit.Diagnostics;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using WellaLio.API.DTOs.ProblemDetails;
using WellaLio.API.Expose.Authentication.AccessToken;
using CyroRex.Expose.Net.AspNetCore;

namespace WellaLio.API.Expose
{
    /// <summary>
    /// Provides extension methods for <see cref="IApplicationBuilder"/> to add <see cref="ExposeMiddleware"/> middleware.
    /// </summary>
    public static class ExposeMiddlewareExtensions
    {
        /// <summary>
        /// Adds the <see cref="ExposeMiddleware"/> that guards the access of HTTP API endpoints for Internet (non localhost) clients.
        /// </summary>
        /// <param name="app">The <see cref="IApplicationBuilder"/> to add the middleware to.</param>
        /// <returns>The <see cref="IApplicationBuilder"/> which adds the <see cref="ExposeMiddleware"/> middleware to.</returns>
        public static IApplicationBuilder UseExposeInternetAccessGuard(this IApplicationBuilder app)
        {
            // The guard only covers components added after it in the pipeline.
            return app.UseMiddleware<ExposeMiddleware>();
        }
    }

    /// <summary>
    /// Rejects requests of Internet (non-local) clients unless they come through an Expose endpoint.
    /// </summary>
    public sealed partial class ExposeMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly ILogger<ExposeMiddleware> _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExposeMiddleware"/> class.
        /// </summary>
        public ExposeMiddleware(RequestDelegate next, ILogger<ExposeMiddleware> logger)
        {
            _next = next ?? throw new ArgumentNullException(nameof(next));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Executes the middleware.
        /// </summary>
        public async Task Invoke(HttpContext context)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var ip = context.Connection.RemoteIpAddress;
            // A refused request gets a 403 problem response and never reaches the next middleware.
            if (!IsAllowed(context, ip))
            {
                _logger.LogWarning(
                    "Blocked non-Expose internet request from {RemoteIp} to {Method} {Path}",
                    ip, context.Request.Method, context.Request.Path);

                var baseProblemDetails = new GeneralProblemDetails
                {
                    Status = StatusCodes.Status403Forbidden,
                    Title = "Prístup bol odmietnutý",
                    Detail = "Prístup zo siete internet (volanie z IP adresy inej ako 127.0.0.1 (localhost) alebo privátnych adries (192.168.X.X, 172.16.X.X alebo 10.X.X.X)) je z bezpečnostných dôvodov povolené iba cez zabezpečené spojenie medzi koncovými bodmi. Pokračujte bez obmedzení so službou Expose. V prípade záujmu o jej aktiváciu nás, prosím, kontaktujte na adrese info@vendor.example."
                };
                var problemDetails = baseProblemDetails;

                await context.WriteProblemDetailsAsync(problemDetails).ConfigureAwait(false);

                return;
            }

            await _next(context).ConfigureAwait(false);
        }

        private static bool IsAllowed(HttpContext context, IPAddress? remoteIpAddress)
        {
            // Without a known remote address the request is refused, even when it targets an
            // Expose endpoint.
            if (remoteIpAddress is null)
            {
                return false;
            }

            // Loopback and local network callers pass without any endpoint check.
            if (IsLoopback(remoteIpAddress) || IsLocalNetwork(remoteIpAddress))
            {
                return true;
            }

            // All other callers pass only when the request is recognized as arriving through an
            // Expose endpoint.
            if (context.Request.IsExposeEndpointRequest(out _))
            {
                return true;
            }

            return false;
        }

        private static bool IsLoopback(IPAddress? ip)
        {
            // IPAddress.IsLoopback accepts any IPv4 127.x.x.x address and the IPv6 ::1 address.
            return ip is not null && IPAddress.IsLoopback(ip);
        }
    }
}
