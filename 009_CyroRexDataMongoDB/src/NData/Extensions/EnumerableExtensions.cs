/*
 * Joins the element names of a BSON member path with dots, e.g. maps named "a" then "b" give
 * "a.b".
 */
namespace CyroRex.Data.MongoDB.NData.Extensions {
    using System.Collections.Generic;
    using System.Linq;
    using global::MongoDB.Bson.Serialization;

    internal static class EnumerableExtensions {
        public static string ToElementName(this IEnumerable<BsonMemberMap> self) {
            // An empty sequence makes Aggregate throw InvalidOperationException.
            return self.Select(i => i.ElementName).Aggregate((i, j) => i + "." + j);
        }
    }
}
