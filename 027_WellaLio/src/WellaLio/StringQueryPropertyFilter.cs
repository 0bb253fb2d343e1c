/*
 * Specializes QueryPropertyFilter for strings. An implicit conversion from a string marks the
 * filter as set, even when the string is null, while Empty gives a filter marked unset.
 */
using WellaLio.Core.Data.Queries;
namespace WellaLio
{
    public sealed class StringQueryPropertyFilter : QueryPropertyFilter<string>
    {
        public StringQueryPropertyFilter()
        {
        }

        public StringQueryPropertyFilter(string value, bool hasValue)
            : base(value, hasValue)
        {
        }

        public static implicit operator StringQueryPropertyFilter(string value)
        {
            return new StringQueryPropertyFilter(value: value, hasValue: true);
        }

        /// <summary>
        /// Each read of Empty returns a new instance.
        /// </summary>
        public static StringQueryPropertyFilter Empty => new StringQueryPropertyFilter(value: null, hasValue: false);
    }
}
