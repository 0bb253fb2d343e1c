/*
 * Expands RFC 6570 URI templates with Tavis.UriTemplates and then rebuilds the query string.
 * CreateUri fills the path template from an anonymous object or a dictionary, resolves it, and
 * hands the result to CreateUriQuery. That method merges any query already in the resolved URL
 * with the extra query parameters and expands all of them through a second, form-style query
 * template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CyroRex.mPOS.ApiClient.Extensions;
using Tavis.UriTemplates;

namespace CyroRex.mPOS.ApiClient.Helpers
{
    static class UriHelper
    {
        internal static string GetQueryString(string url)
        {
            if (url is null) {
                throw new ArgumentNullException(nameof(url));
            }

            // Everything after the first '?' is the query: for a/b?x=1 the position is 3 and x=1
            // is returned; without a '?' the result is empty.
            var pos = url.IndexOf('?');
            if (pos == -1) {
                return string.Empty;
            } else {
                return url.Substring(pos + 1, url.Length - pos - 1);
            }
        }

        internal static string StripQueryString(string url)
        {
            if (url is null) {
                throw new ArgumentNullException(nameof(url));
            }

            var pos = url.IndexOf('?');
            if (pos == -1) {
                return url;
            } else {
                return url.Substring(0, pos);
            }
        }

        public static string CreateUri(string url, object parameters)
        {
            return CreateUri(url, parameters, new Dictionary<string, object>());
        }

        /// <summary>
        /// A dictionary argument binds to this overload rather than to the object one, so its
        /// entries become query parameters and no path variables are supplied.
        /// </summary>
        public static string CreateUri(string url, IDictionary<string, object> queryParameters)
        {
            return CreateUri(url, new { }, queryParameters);
        }

        public static string CreateUri(string url, object parameters, IDictionary<string, object> queryParameters)
        {
            var uriTemplate = new UriTemplate(url)
                .AddParameters(parameters);
            return CreateUri(uriTemplate, queryParameters);
        }

        public static string CreateUri(string url, IDictionary<string, object> parameters, IDictionary<string, object> queryParameters)
        {
            var uriTemplate = new UriTemplate(url)
                .AddParameters(parameters);
            return CreateUri(uriTemplate, queryParameters);
        }

        private static string CreateUri(UriTemplate uriTemplate, IDictionary<string, object> queryParameters)
        {
            var url = uriTemplate.Resolve();
            return CreateUriQuery(url, queryParameters);
        }

        private static string CreateUriQuery(string url, IDictionary<string, object> queryParams)
        {
            var urlWithoutQuery = StripQueryString(url);
            // ParseQueryString decodes the existing query, and the template expansion below
            // encodes the values again.
            var query = HttpUtility.ParseQueryString(GetQueryString(url));

            var existingQueryItems = query.ToKeyValuePairList();
            var parameters = new Dictionary<string, object> ();
            var names = new List<string>();

            foreach (var kv in existingQueryItems) {
                var encodedKey = HttpUtility.UrlEncode(kv.Key);

                // Dictionary.Add throws ArgumentException when a key repeats, whether within the
                // existing query or between it and queryParams.
                parameters.Add(encodedKey, kv.Value);
            }

            foreach (var kv in queryParams) {
                var encodedKey = HttpUtility.UrlEncode(kv.Key);

                parameters.Add(encodedKey, kv.Value);
            }

            foreach (var kv in parameters) {
                // Strings are tested first because a string is also IEnumerable; other sequences
                // get the explode modifier, so tags holding a and b expands to tags=a&tags=b.
                if (kv.Value is string) {
                    names.Add($"{kv.Key}");
                } else if (kv.Value is System.Collections.IEnumerable enumerable) {
                    names.Add($"{kv.Key}*");
                } else {
                    names.Add($"{kv.Key}");
                }
            }

            var uriTemplate = new UriTemplate(urlWithoutQuery + "{?" + string.Join(",", names) + "}")
                .AddParameters(parameters);

            return uriTemplate.Resolve();
        }
    }
}
