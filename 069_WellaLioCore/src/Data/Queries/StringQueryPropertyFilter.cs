/*
 * Carries a string filter value together with a flag saying whether it is set. Converting any
 * string, null included, gives a set filter, while Empty returns a new unset one on each access.
 */
namespace WellaLio.Core.Data.Queries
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
			return new StringQueryPropertyFilter(value, true);
		}

		public new static StringQueryPropertyFilter Empty => new StringQueryPropertyFilter(null, false);
	}
}
