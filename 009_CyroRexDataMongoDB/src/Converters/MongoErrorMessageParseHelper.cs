/*
 * Pulls the index name out of a MongoDB error message, giving false and a null name when no index
 * segment matches.
 */
using System.Text.RegularExpressions;
using CyroRex.Reflection.Extensions;

namespace CyroRex.Data.MongoDB.Converters
{
	internal static class MongoErrorMessageParseHelper
	{
		public static bool TryParseIndexName(string errorMessage, out string indexName)
		{
			// For "... index: db.users.$email_1 dup key", the optional group drops everything up
			// to the dollar sign and yields "email_1"; a plain "index: email_1 dup" yields the
			// same.
			var match = Regex.Match(errorMessage, @"\sindex:\s(?:(?:[^\.\s]+\.)*\$)?(?<indexName>[^ ]+)\s");
			indexName = match.Success ? match.Groups["indexName"].Value : null;

			return match.Success;
		}
	}
}
