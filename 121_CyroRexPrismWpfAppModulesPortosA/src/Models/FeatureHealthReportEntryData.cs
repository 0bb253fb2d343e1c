/*
 * Wraps the string-keyed data bag of a health check entry and reads its display name from it.
 */
using System.Collections.Generic;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public sealed class FeatureHealthReportEntryData
    {
        private readonly Dictionary<string, object> data;

        public FeatureHealthReportEntryData(IDictionary<string, object> data)
        {
            // A null input becomes an empty dictionary; otherwise the entries are copied, so later
            // changes to the caller's dictionary do not show here.
            this.data = data is null ? new() : new Dictionary<string, object>(data);
        }

        /// <summary>
        /// Yields null when the key is missing or its value is not a string.
        /// </summary>
        public string DisplayName => data.TryGetValue("displayName", out object? i) && i is string s ? s : null;
    }
}
