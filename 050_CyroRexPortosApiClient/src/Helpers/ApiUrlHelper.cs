/*
 * Builds request URLs by filling URI templates: one resource by id, or a collection whose query
 * parameters come from NData query options, from an ObjectQuery's public properties, or from those
 * properties merged with pagination. Each collection path turns DateTime values into ISO strings
 * ending in Z, then passes a dictionary to UriHelper.CreateUri, which appends the values as a
 * query string. The private Serialize overloads and their nested format types turn include and
 * sort options into comma-separated text; the NData path uses the library's own sort-format
 * setting instead.
 */
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Data;
using System.Globalization;
using System.Linq;
using System;
using CyroRex.Collections.Extensions;
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.NData.WebApiCore.Helpers;
using CyroRex.Reflection.Extensions;
using Tavis.UriTemplates;
namespace CyroRex.Portos.ApiClient.Helpers {
  internal static class ApiUrlHelper {
    /// <summary>
    /// Fills the template's id variable with resourceId. An empty string for either argument also
    /// throws ArgumentNullException.
    /// </summary>
    public static string GetResourceUrl(string urlTemplate, string resourceId) {
      if (string.IsNullOrEmpty(urlTemplate)) {
        throw new ArgumentNullException(nameof(urlTemplate));
      }
      if (string.IsNullOrEmpty(resourceId)) {
        throw new ArgumentNullException(nameof(resourceId));
      }
      return UriHelper.CreateUri(urlTemplate, new {
        id = resourceId
      });
    }
    /// <summary>
    /// Serializes the NData options to name-value query parameters using invariant culture and the
    /// Minimal sort format, then copies them into the dictionary that UriHelper expects.
    /// </summary>
    public static string GetResourcesUrl(string urlTemplate, NData.IQueryOptions opts) {
      if (opts == null) {
        throw new ArgumentNullException(nameof(opts));
      }
      // Invariant culture keeps numbers and dates in the same format whatever the machine's
      // locale.
      var culture = CultureInfo.InvariantCulture;

      var queryParametersDictionary = new Dictionary<string, object>();
      var settings = new QueryOptionsParametersSerializationOptions() {
        Culture = culture,
      };
      // Selects the library's Minimal sort format, not the private enum declared in this class.
      settings.Sort.Format = CyroRex.NData.WebApiCore.Helpers.SortOptionsSerializationFormat.Minimal;
      var queryParameters = opts.ToQueryParameters(settings);
      // Copies each key with its value into the dictionary passed to the template.
      foreach (var key in queryParameters.AllKeys) {
        queryParametersDictionary.Add(key, queryParameters[key]);
      }

      DateTimeValuesToIsoStrings(queryParametersDictionary);

      return UriHelper.CreateUri(urlTemplate, queryParametersDictionary);
    }
    /// <summary>
    /// Joins member names with commas; for example, Customer and Lines give "Customer,Lines".
    /// </summary>
    private static string Serialize(IIncludeOptions includeOptions) {
      if (includeOptions == null) {
        throw new ArgumentNullException(nameof(includeOptions));
      }
      var parts = includeOptions.Select(i => i.MemberName).ToArray();
      return string.Join(",", parts);
    }
    /// <summary>
    /// Formats each sort option with the chosen format and joins them with commas; for example,
    /// Name ascending and Date descending in Minimal give "Name,-Date".
    /// </summary>
    private static string Serialize(ISortOptions sortOptions, SortOptionsSerializationOptions serializationOptions) {
      if (sortOptions == null) {
        throw new ArgumentNullException(nameof(sortOptions));
      }
      var parts = sortOptions.Select(opt => Serialize(opt, serializationOptions)).ToArray();
      return string.Join(",", parts);
    }
    /// <summary>
    /// Minimal marks descending order with a leading minus; Normal appends :asc or :desc.
    /// </summary>
    private enum SortOptionsSerializationFormat {
      Minimal,
      Normal,
    }
    /// <summary>
    /// New instances default to Normal; Default is one shared instance whose Format can still be
    /// changed.
    /// </summary>
    private class SortOptionsSerializationOptions {
      public SortOptionsSerializationOptions() {
        Format = SortOptionsSerializationFormat.Normal;
      }
      public SortOptionsSerializationFormat Format { get; set; }
      public static SortOptionsSerializationOptions Default { get; } = new SortOptionsSerializationOptions();
    }
    /// <summary>
    /// Traced for member Name: Minimal gives "Name" for ascending and "-Name" for descending;
    /// Normal gives "Name:asc" and "Name:desc". Any other sort order or format throws
    /// NotSupportedException.
    /// </summary>
    private static string Serialize(ISortOption sortOption, SortOptionsSerializationOptions serializationOptions) {
      var memberName = sortOption.MemberName;
      var sortOrder = sortOption.Order;
      switch(serializationOptions.Format) {
        case SortOptionsSerializationFormat.Minimal: {
            switch(sortOrder) {
              case SortOrder.Ascending:
                return memberName;
              case SortOrder.Descending:
                return "-" + memberName;
              default:
                throw new NotSupportedException();
            }
          }
        case SortOptionsSerializationFormat.Normal: {
            switch(sortOrder) {
              case SortOrder.Ascending:
                return memberName + ":asc";
              case SortOrder.Descending:
                return memberName + ":desc";
              default:
                throw new NotSupportedException();
            }
          }
        default:
          throw new NotSupportedException($"Serialization format '{serializationOptions.Format}' is not supported.");
      }
    }
    /// <summary>
    /// Parameters are the public instance properties declared directly on the query's runtime type,
    /// so properties inherited from a base class are not sent.
    /// </summary>
    public static string GetResourcesUrl(string urlTemplate, ObjectQuery query) {
      if (string.IsNullOrEmpty(urlTemplate)) {
        throw new ArgumentNullException(nameof(urlTemplate));
      }
      if (query == null) {
        throw new ArgumentNullException(nameof(query));
      }


      var queryParameters = ObjectHelper.ToDictionary(query);

      DateTimeValuesToIsoStrings(queryParameters);

      return UriHelper.CreateUri(urlTemplate, queryParameters);
    }
    /// <summary>
    /// Pagination's declared public properties are merged with the query's before the date
    /// conversion, so DateTime values from either source become strings. A null pagination throws
    /// ArgumentNullException from ObjectHelper.ToDictionary.
    /// </summary>
    public static string GetResourcesUrl(string urlTemplate, ObjectQuery query, Pagination pagination) {
      if (string.IsNullOrEmpty(urlTemplate)) {
        throw new ArgumentNullException(nameof(urlTemplate));
      }
      if (query == null) {
        throw new ArgumentNullException(nameof(query));
      }


      var queryParameters = ObjectHelper.ToDictionary(query);
      var paginationParameters = ObjectHelper.ToDictionary(pagination);

      var parameters = queryParameters.MergeLeft(paginationParameters);

      // DateTime are not supported http query parameters. Convert them to ISO strings.
      DateTimeValuesToIsoStrings(parameters);

      return UriHelper.CreateUri(urlTemplate, parameters);
    }
    /// <summary>
    /// Keys are gathered into an array first so the dictionary is not changed while it is being
    /// enumerated.
    /// </summary>
    private static void DateTimeValuesToIsoStrings(Dictionary<string, object> parameters) {
      var keys = parameters
        .Where(pair => pair.Value is DateTime)
        .Select(i => i.Key)
        .ToArray();
      // The "s" pattern gives year through seconds with no fraction or offset. No conversion to
      // UTC is made, so values must already be in UTC.
      foreach (var key in keys) {
        // Append Z to indicate date is in UTC.
        parameters[key] = ((DateTime) parameters[key])
          .ToString("s") + "Z";
      }
    }
  }
}
