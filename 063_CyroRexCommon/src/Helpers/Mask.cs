/*
 * Substitutes a fallback for missing strings: NullString replaces only null and defaults to an
 * empty string, while EmptyString replaces null and empty alike.
 */
namespace CyroRex.Common.Helpers
{
	public sealed class Mask
	{
		#region Static Methods

		public static string NullString(string actual)
			=> NullString(actual, "");

		public static string NullString(string actual, string mask)
			=> actual ?? mask;

		public static string EmptyString(string actual, string emptyValue) =>
			string.IsNullOrEmpty(actual) == true ? emptyValue : actual;

		#endregion Static Methods
	}
}
