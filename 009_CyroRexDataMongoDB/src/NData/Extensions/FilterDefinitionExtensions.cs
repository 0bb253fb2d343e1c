/*
 * Turns NData member filters into MongoDB filter definitions: each operation on a member is
 * translated by TryApply, and the per-operation results are combined with a logical AND.
 */
namespace CyroRex.Data.MongoDB.NData.Extensions {
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using global::MongoDB.Bson;
    using global::MongoDB.Bson.Serialization;
    using global::MongoDB.Bson.Serialization.Serializers;
    using global::MongoDB.Driver;
    using CyroRex.NData;
    using static System.Linq.Expressions.Expression;

    public static partial class FilterDefinitionExtensions {
        /// <summary>
        /// Applies the specified member filter.
        /// </summary>
        /// <param name="self">The self.</param>
        /// <param name="memberFilter">The member filter.</param>
        /// <exception cref="System.ArgumentNullException">memberFilter</exception>
        public static FilterDefinition<TDocument> Apply<TDocument>(this FilterDefinitionBuilder<TDocument> self, IQueryModelMemberFilter memberFilter) {
            if (memberFilter == null) {
                throw new ArgumentNullException(nameof(memberFilter));
            }

            string memberName = memberFilter.MemberName;

            // Select is lazy, so each operation is translated only when And enumerates the
            // sequence, and an unsupported operation throws from there.
            var definitions = memberFilter.Select(op => Apply(self, memberName, op));

            return Builders<TDocument>.Filter.And(definitions);
        }

        public static FilterDefinition<TDocument> Apply<TDocument>(this FilterDefinitionBuilder<TDocument> self, string memberName, IQueryModelFilterOperation operation) {
            // Any operation that TryApply rejects ends the whole translation with
            // NotSupportedException naming the operation; no partial filter is returned.
            if (TryApply(self, memberName, operation, out FilterDefinition<TDocument> result)) {
                return result;
            }

            throw new NotSupportedException("Operation '" + operation.OperationName + "' is not supported.");
        }
    }
}
