using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Routing.Constraints;
using Microsoft.AspNetCore.Routing.Patterns;
using Microsoft.AspNetCore.Routing.Template;


namespace CyroRex.mPOS.API.Infrastructure.Helpers
{
    /// <summary>
    ///     Provides a set of methods to perform route matching.
    /// </summary>
    public static class RouteMatcher
    {
        #region Public Static Members
        /// <summary>
        /// The template is parsed again on every call. Parameter defaults apply when a segment is
        /// missing from the path.
        /// </summary>
        public static bool TryMatch(
        string routeTemplate,
        string requestPath,
        RouteValueDictionary values)
        {
            var parsedTemplate = TemplateParser.Parse(routeTemplate);

            var defaults = GetDefaults(parsedTemplate);

            var matcher = new TemplateMatcher(parsedTemplate, defaults);

            return matcher.TryMatch(requestPath, values);
        }

        /// <summary>
        /// Try to match the request path with the route template. 
        /// In the version URL segment that has the API version route constraint, we use the default API version instead.
        /// </summary>
        /// <param name="routeTemplate">The route template.</param>
        /// <param name="requestPath">The request path.</param>
        /// <param name="defaultApiVersion">The API version used in the version segment.</param>
        /// <param name="path">The resulting path when matched.</param>
        /// <returns><see langword="true"/> if the request path matches; otherwise <see langword="false"/>.</returns>
        public static bool TryMatchVersionRoute(
            string routeTemplate,
            string requestPath,
            ApiVersion defaultApiVersion,
            out PathString path)
        {
            var parsedTemplate = TemplateParser.Parse(routeTemplate);

            // Removes every segment that carries an apiVersion constraint. The request path is
            // then matched without its version segment, for example
            // "api/v{version:apiVersion}/items" matches "/api/items".
            var clonedTemplate = new RouteTemplate(RoutePatternFactory.Pattern(
                parsedTemplate.Segments
                    .Where(
                        i => i.Parts.All(j => j.InlineConstraints?.Any(k => k.Constraint == "apiVersion") != true))
                    .Select(i => i.ToRoutePatternPathSegment())));

            // Defaults come from the full template, so a default declared on the version parameter
            // is still included.
            var defaults = GetDefaults(parsedTemplate);

            var matcher = new TemplateMatcher(clonedTemplate, defaults);

            RouteValueDictionary values = new RouteValueDictionary();

            if (matcher.TryMatch(requestPath, values))
            {
                char delimiter = '/';

                var combinedSegments = new List<string>();

                // Each request segment lines up with a template segment that has no version, and
                // offset skips the version segments when indexing.
                var requestPathSegments = requestPath.Trim(delimiter).Split(delimiter);

                var offset = 0;
                for (var i = 0; i < parsedTemplate.Segments.Count; i++)
                {
                    var templateSegment = parsedTemplate.Segments[i];

                    if (IsApiVersionSegment(templateSegment))
                    {
                        var apiVersionSegment = string.Empty;

                        foreach (var templatePart in templateSegment.Parts)
                        {
                            if (templatePart.IsLiteral)
                            {
                                apiVersionSegment += templatePart.Text;
                            }
                            else
                            {
                                // Every non-literal part in the version segment gets the default
                                // version, so the "v" prefix is kept. For example
                                // "v{version:apiVersion}" with version 1.0 becomes "v1.0".
                                apiVersionSegment += defaultApiVersion;
                            }
                        }

                        combinedSegments.Add(apiVersionSegment);
                        offset++;
                    }
                    else if (i - offset < requestPathSegments.Length)
                    {
                        // If a template segment was filled by a default and is absent from the
                        // request, it is left out of the resulting path.
                        combinedSegments.Add(requestPathSegments[i - offset]);
                    }
                }

                // The result always has a leading '/' and no trailing '/', for example
                // "/api/v1.0/items".
                path = new PathString(delimiter + string.Join(delimiter.ToString(), combinedSegments));

                return true;
            }
            else
            {
                path = default;
                return false;
            }

        }

        private static RouteValueDictionary GetDefaults(RouteTemplate parsedTemplate)
        {
            var result = new RouteValueDictionary();

            foreach (var parameter in parsedTemplate.Parameters)
            {
                // Only parameters with an explicit default are added, so optional parameters
                // without one stay absent.
                if (parameter.DefaultValue != null)
                {
                    result.Add(parameter.Name, parameter.DefaultValue);
                }
            }

            return result;
        }

        private static bool IsApiVersionSegment(TemplateSegment segment)
            => segment.Parts.Any(j => j.InlineConstraints?.Any(k => k.Constraint == "apiVersion") == true);

        #endregion
    }
}
