/*
 * Rewrites the request path before the rest of the pipeline runs when API versioning assumes a
 * default version. For each attribute-routed action, it asks RouteMatcher.TryMatchVersionRoute to
 * match the template against the current path and the default version. The path returned by the
 * first match replaces Request.Path. Without AssumeDefaultVersionWhenUnspecified or a
 * DefaultApiVersion, the path is left untouched.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Versioning;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using CyroRex.mPOS.API.Infrastructure.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Middlewares
{
    public class UrlSegmentApiVersionStripMiddleware
    {
        private readonly IOptions<ApiVersioningOptions> _options;
        private readonly String _apiVersionPrefix;
        private readonly RequestDelegate _next;

        public UrlSegmentApiVersionStripMiddleware(RequestDelegate next, IOptions<ApiVersioningOptions> options, string apiVersionPrefix = null)
        {
            // Regex.Escape keeps the prefix literal: the default "v" stays "v", while a prefix
            // such as "v." becomes "v\.".
            _apiVersionPrefix = Regex.Escape(apiVersionPrefix ?? DEFAULT_API_VERSION_PREFIX);

            _options = options ?? throw new ArgumentNullException(nameof(options));
            _next = next ?? throw new ArgumentNullException(nameof(next));
        }

        public Task InvokeAsync(HttpContext httpContext)
        {
            // The options are resolved from request services on every call rather than from the
            // constructor-injected field.
            ApiVersioningOptions options = httpContext.RequestServices.GetRequiredService<IOptions<ApiVersioningOptions>>().Value;

            if (options.AssumeDefaultVersionWhenUnspecified && options.DefaultApiVersion != null)
            {
                IActionDescriptorCollectionProvider actionDescriptorCollectionProvider = httpContext.RequestServices.GetRequiredService<IActionDescriptorCollectionProvider>();
                LinkGenerator linkGenerator = httpContext.RequestServices.GetRequiredService<LinkGenerator>();
                ApiVersion defaultVersion = options.DefaultApiVersion;

                // Every request scans the action descriptors until one matches, in descriptor
                // order, so the earliest matching action decides the new path.
                foreach (ActionDescriptor ad in actionDescriptorCollectionProvider.ActionDescriptors.Items)
                {
                    if (ad.AttributeRouteInfo is null) continue;

                    string template = ad.AttributeRouteInfo.Template;

                    var matched = RouteMatcher.TryMatchVersionRoute(template, httpContext.Request.Path, defaultVersion, out var newPath);
                    if (matched)
                    {
                        httpContext.Request.Path = newPath;
                        break;
                    }
                }
            }

            return _next.Invoke(httpContext);
        }

        /// <summary>
        /// Returns the same templates that the loop in InvokeAsync considers, those of
        /// attribute-routed actions.
        /// </summary>
        protected static IEnumerable<String> GetAllRoutes(IActionDescriptorCollectionProvider provider)
        {
            return provider.ActionDescriptors.Items
                               .Where(ad => ad.AttributeRouteInfo != null)
                               .Select(ad => ad.AttributeRouteInfo.Template);
        }

        private static readonly string DEFAULT_API_VERSION_PREFIX = "v";
    }
}
