/*
 * Builds request URLs for the API from URI templates: either a single resource by id, or a
 * resource list whose query, query-option or pagination objects become query-string parameters.
 * Every list path turns its input into a name-to-value dictionary, rewrites DateTime values as
 * ISO-style strings, and then passes the dictionary to UriHelper.CreateUri. The dictionary
 * overload of CreateUri treats every entry as a query parameter rather than as a path variable.
 */
using CyroRex.Collections.Extensions;
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.NData.WebApiCore.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CyroRex.mPOS.ApiClient.Helpers {
	internal static class ApiUrlHelper {
		public static string GetResourceUrl(string urlTemplate, string resourceId) {
			// Empty strings are rejected the same way as null, both with ArgumentNullException.
			if (string.IsNullOrEmpty(urlTemplate)) {
				throw new ArgumentNullException(nameof(urlTemplate));
			}

			if (string.IsNullOrEmpty(resourceId)) {
				throw new ArgumentNullException(nameof(resourceId));
			}

			// The template must expose an {id} variable; the anonymous property name supplies it.
			return UriHelper.CreateUri(urlTemplate, new {
				id = resourceId,
			});
		}

		public static string GetResourcesUrl(string urlTemplate, NData.IQueryOptions opts) {
			if (opts == null) {
				throw new ArgumentNullException(nameof(opts));
			}
			
            // Invariant culture keeps numbers and dates in the query string independent of the
            // machine's regional settings.
            var culture = CultureInfo.InvariantCulture;

			var query = new Dictionary<string, object>();
			var settings = new QueryOptionsParametersSerializationOptions {
				Culture = culture,
			};
			settings.Sort.Format = CyroRex.NData.WebApiCore.Helpers.SortOptionsSerializationFormat.QuerySortOption;

			// The library serializes the query options into named parameters; each key's value is
			// copied into the dictionary exactly as the collection's indexer returns it.
			var queryParameters = opts.ToQueryParameters(settings);
			foreach (var key in queryParameters.AllKeys) {
				query.Add(key, queryParameters[key]);
			}

			DateTimeValuesToIsoStrings(query);

			return UriHelper.CreateUri(urlTemplate, query);
		}

		private static string Serialize(IIncludeOptions includeOptions)
		{
			if (includeOptions == null) {
				throw new ArgumentNullException(nameof(includeOptions));
			}

			var parts = includeOptions.Select(i => i.MemberName).ToArray();
			return string.Join(",", parts);
		}

		private class SortOptionsSerializationOptions {
			public SortOptionsSerializationOptions() {
				Format = SortOptionsSerializationFormat.Normal;
			}

			public SortOptionsSerializationFormat Format { get; set; }

			public static SortOptionsSerializationOptions Default { get; } = new SortOptionsSerializationOptions();
		}

		private enum SortOptionsSerializationFormat {
			Minimal,
			Normal
		}

		private static string Serialize(ISortOptions sortOptions, SortOptionsSerializationOptions serializationOptions)
		{
			if (sortOptions == null) {
				throw new ArgumentNullException(nameof(sortOptions));
			}

			var parts = sortOptions.Select(opt => Serialize(opt, serializationOptions)).ToArray();
			return string.Join(",", parts);
		}

		private static string Serialize(ISortOption sortOption, SortOptionsSerializationOptions serializationOptions)
		{
			var memberName = sortOption.MemberName;
			var direction = sortOption.Order;

			switch (serializationOptions.Format) {
				case SortOptionsSerializationFormat.Minimal:
					switch (direction) {
						case SortOrder.Ascending:
							return $"{memberName}";
						case SortOrder.Descending:
							return $"-{memberName}";
						default:
							throw new NotSupportedException();
					}

				case SortOptionsSerializationFormat.Normal:
					switch (direction) {
						case SortOrder.Ascending:
							return $"{ memberName}:asc";
						case SortOrder.Descending:
							return $"{ memberName}:desc";
						default:
							throw new NotSupportedException();
					}

				default:
					throw new NotSupportedException($"Serialization format '{serializationOptions.Format}' is not supported.");
			}
		}

		public static string GetResourcesUrl(string urlTemplate, ObjectQuery query) {
			if (string.IsNullOrEmpty(urlTemplate)) {
				throw new ArgumentNullException(nameof(urlTemplate));
			}

			if (query == null) {
				throw new ArgumentNullException(nameof(query));
			}

			// Each public property declared directly on the query's runtime type becomes one
			// parameter named after that property; properties inherited from base classes are not
			// included.
			var queryParameters = ObjectHelper.ToDictionary(query);

			DateTimeValuesToIsoStrings(queryParameters);

			return UriHelper.CreateUri(urlTemplate, queryParameters);
		}

		public static string GetResourcesUrl(string urlTemplate, ObjectQuery query, Pagination pagination) {
			if (string.IsNullOrEmpty(urlTemplate)) {
				throw new ArgumentNullException(nameof(urlTemplate));
			}

			if (query == null) {
				throw new ArgumentNullException(nameof(query));
			}

			var queryQueryParameters = ObjectHelper.ToDictionary(query);
			// A null pagination fails here with ArgumentNullException thrown by ObjectHelper.
			var paginationQueryParameters = ObjectHelper.ToDictionary(pagination);
			// MergeLeft comes from the CyroRex collections extensions and combines both
			// dictionaries into one set of query parameters.
			var queryParameters = queryQueryParameters.MergeLeft(paginationQueryParameters);

			DateTimeValuesToIsoStrings(queryParameters);

			return UriHelper.CreateUri(urlTemplate, queryParameters);
		}

		/// <summary>
		/// Replaces every DateTime value with the sortable "s" pattern plus a Z suffix, so each
		/// value prints as yyyy-MM-ddTHH:mm:ssZ; the value is formatted as stored, its Kind is not
		/// consulted, and fractional seconds are dropped.
		/// </summary>
		private static void DateTimeValuesToIsoStrings(Dictionary<string, object> parameters) {
			// Keys are copied into an array first so the loop below does not change the dictionary
			// while a LINQ query is still enumerating it.
			string[] updateKeys = parameters
				.Where(pair => pair.Value is DateTime)
				.Select(i => i.Key)
				.ToArray();

			foreach (string key in updateKeys) {
				parameters[key] = ((DateTime)parameters[key]).ToString("s") + "Z"; // UTC format
			}
		}
	}
}
