/*
 * Expands RFC 6570 URI templates with Tavis.UriTemplates and appends query parameters. A template
 * is resolved first with its path parameters. Any query string already in the result is parsed
 * back into pairs and combined with the new query parameters. The whole set is then expanded again
 * through a generated form-style {?...} expression, so the template engine encodes the values.
 * GetQueryString and StripQueryString split a URL at its first '?'.
 */
using System.Linq;
using System.Web;
using CyroRex.Portos.ApiClient.Extensions;
using Tavis.UriTemplates;
using System.Collections;
using System.Collections.Generic;
using System;
namespace CyroRex.Portos.ApiClient.Helpers {
  internal static class UriHelper {
    internal static string GetQueryString(string url) {
      if (url == null) {
        throw new ArgumentNullException(nameof(url));
      }

      // Only the first '?' counts; for example, "a?b=1?c" gives "b=1?c".
      int index = url.IndexOf('?');
      if (index == -1) {
        return string.Empty;
      }
      return url.Substring(index + 1, url.Length - index - 1);
    }

    internal static string StripQueryString(string url) {
      if (url == null) {
        throw new ArgumentNullException(nameof(url));
      }

      // For example, "items?x=1" gives "items"; a URL without '?' comes back unchanged.
      int index = url.IndexOf('?');
      if (index == -1) {
        return url;
      }

      return url.Substring(0, index);
    }
    public static string CreateUri(string url, object parameters) {
      return CreateUri(url, parameters, new Dictionary<string, object>());
    }
    public static string CreateUri(string url, IDictionary<string, object> queryParameters) {
      // An empty anonymous object supplies no path parameters, so only the query dictionary is
      // applied.
      return CreateUri(url, new { }, queryParameters);
    }
    public static string CreateUri(string url, object parameters, IDictionary<string, object> queryParameters) {
      var uriTemplate = new UriTemplate(url).AddParameters(parameters);
      return CreateUri(uriTemplate, queryParameters);
    }
    public static string CreateUri(string url, IDictionary<string, object> parameters, IDictionary<string, object> queryParameters) {
      var uriTemplate = new UriTemplate(url).AddParameters(parameters);
      return CreateUri(uriTemplate, queryParameters);
    }
    /// <summary>
    /// Path variables are expanded first, so the query is rebuilt from the already resolved URL.
    /// </summary>
    private static string CreateUri(UriTemplate uriTemplate, IDictionary<string, object> queryParameters) {
      var result = uriTemplate.Resolve();

      return CreateUriQuery(result, queryParameters);
    }
    private static string CreateUriQuery(string url, IDictionary<string, object> queryParams) {
      var newUrl = StripQueryString(url);

      // ParseQueryString decodes the existing pairs; the template encodes them again when it
      // expands them.
      var existingQuery = HttpUtility.ParseQueryString(GetQueryString(url));
      var existingQueryItems = existingQuery.ToKeyValuePairList();

      var parameters = new Dictionary<string, object>();
      var keys = new List<string>();
      foreach (var item in existingQueryItems) {
        // Keys are URL-encoded because they become variable names in the generated template. Add
        // throws on a repeated key, for example a key repeated in the existing query or a key
        // present both in the URL and in queryParams.
        var key = HttpUtility.UrlEncode(item.Key);
        parameters.Add(key, item.Value);
      }
      foreach (var item in queryParams) {
        var key = HttpUtility.UrlEncode(item.Key);
        parameters.Add(key, item.Value);
      }

      // Strings are tested before IEnumerable because string is itself enumerable. Other
      // enumerables get the * explode modifier, so a list expands to one pair per element; for
      // example, ids holding 1 and 2 gives ids=1&ids=2.
      foreach (var kvp in parameters) {
        if (kvp.Value is string) {
          keys.Add(kvp.Key);
        }
        else if (kvp.Value is IEnumerable) {
          keys.Add(kvp.Key + "*");
        }
        else {
          keys.Add(kvp.Key);
        }
      }

      // For example, base "orders" with keys page and ids* yields the template
      // "orders{?page,ids*}".
      var uriTemplate = new UriTemplate(newUrl + "{?" + string.Join(",", keys) + "}");
      uriTemplate.AddParameters(parameters);
      return uriTemplate.Resolve();
    }
  }
}
