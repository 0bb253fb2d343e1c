using System.Globalization;

namespace CyroRex.NData.WebApiCore.Helpers
{
    /// <summary>
    /// How sort options are written in the $sort parameter.
    /// </summary>
    public enum SortOptionsSerializationFormat
    {
        /// <summary>"Name,-Date": a leading "-" marks descending order.</summary>
        Minimal,

        /// <summary>"Name:asc,Date:desc".</summary>
        Normal,

        /// <summary>One $sort value per sort option, each in the minimal form.</summary>
        QuerySortOption
    }

    public class SortOptionsSerializationOptions
    {
        public SortOptionsSerializationFormat Format { get; set; } = SortOptionsSerializationFormat.Minimal;
    }

    /// <summary>
    /// How query options become query parameters: the culture of filter values and the sort form.
    /// </summary>
    public class QueryOptionsParametersSerializationOptions
    {
        public CultureInfo Culture { get; set; } = CultureInfo.InvariantCulture;

        public SortOptionsSerializationOptions Sort { get; } = new SortOptionsSerializationOptions();
    }

    /// <summary>
    /// As <see cref="QueryOptionsParametersSerializationOptions"/>, for a query string; with
    /// <see cref="SortParameters"/> the parameters are ordered by name, so equal queries give equal
    /// strings.
    /// </summary>
    public class QueryOptionsStringSerializationOptions : QueryOptionsParametersSerializationOptions
    {
        public bool SortParameters { get; set; }
    }
}
