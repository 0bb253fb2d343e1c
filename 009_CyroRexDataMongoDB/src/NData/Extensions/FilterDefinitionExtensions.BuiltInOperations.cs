namespace CyroRex.Data.MongoDB.NData.Extensions {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using global::MongoDB.Bson;
    using global::MongoDB.Bson.IO;
    using global::MongoDB.Bson.Serialization;
    using global::MongoDB.Driver;
    using CyroRex.Data.MongoDB.NData.Helpers;
    using CyroRex.NData;

    public static partial class FilterDefinitionExtensions {
        /// <summary>
        /// Translates a built-in NData operation (eq, neq, gt, gte, lt, lte, in, nin) on the document member
        /// <paramref name="memberName"/> (a dotted path) into a MongoDB filter. Values are written with the serializer
        /// of the member, so they compare with the stored form. A decimal stored as a string is compared by number
        /// through $where.
        /// </summary>
        /// <returns>False for an operation that is not built in.</returns>
        public static bool TryApply<TDocument>(this FilterDefinitionBuilder<TDocument> self, string memberName, IQueryModelFilterOperation operation, out FilterDefinition<TDocument> result) {
            if (self == null) {
                throw new ArgumentNullException(nameof(self));
            }

            if (operation == null) {
                throw new ArgumentNullException(nameof(operation));
            }

            LinkedList<BsonMemberMap> memberPath = MongoHelper.GetBsonMemberPathMaps(typeof(TDocument), memberName);
            string elementName = memberPath.ToElementName();
            IBsonSerializer serializer = memberPath.Last.Value.GetSerializer();
            string name = operation.OperationName;

            if (name == QueryModelFilterOperations.In || name == QueryModelFilterOperations.NotIn) {
                var values = ((IEnumerable)operation.Args.FirstOrDefault() ?? Array.Empty<object>()).Cast<object>().Select(v => ToBsonValue(serializer, v));
                result = name == QueryModelFilterOperations.In ? self.In(elementName, values) : self.Nin(elementName, values);
                return true;
            }

            object arg = operation.Args.FirstOrDefault();

            if (name == QueryModelFilterOperations.Equal) {
                result = self.Eq(elementName, ToBsonValue(serializer, arg));
                return true;
            }

            if (name == QueryModelFilterOperations.NotEqual) {
                result = self.Ne(elementName, ToBsonValue(serializer, arg));
                return true;
            }

            string javascriptOperator =
                name == QueryModelFilterOperations.GreaterThan ? ">" :
                name == QueryModelFilterOperations.GreaterThanOrEqual ? ">=" :
                name == QueryModelFilterOperations.LowerThan ? "<" :
                name == QueryModelFilterOperations.LowerThanOrEqual ? "<=" : null;

            if (javascriptOperator == null) {
                result = null;
                return false;
            }

            if (serializer.IsStringDecimalSerializer() && arg != null) {
                result = self.Where(memberPath, javascriptOperator, Convert.ToDecimal(arg));
                return true;
            }

            var value = ToBsonValue(serializer, arg);
            result =
                javascriptOperator == ">" ? self.Gt(elementName, value) :
                javascriptOperator == ">=" ? self.Gte(elementName, value) :
                javascriptOperator == "<" ? self.Lt(elementName, value) :
                self.Lte(elementName, value);
            return true;
        }

        /// <summary>
        /// The value as the member stores it. A single item compared with a collection member is written with the
        /// serializer of the items.
        /// </summary>
        private static BsonValue ToBsonValue(IBsonSerializer serializer, object value) {
            if (value == null) {
                return BsonNull.Value;
            }

            if (!serializer.ValueType.IsInstanceOfType(value)
                && serializer is IBsonArraySerializer arraySerializer
                && arraySerializer.TryGetItemSerializationInfo(out BsonSerializationInfo itemInfo)) {
                serializer = itemInfo.Serializer;
            }

            var document = new BsonDocument();
            using (var writer = new BsonDocumentWriter(document)) {
                writer.WriteStartDocument();
                writer.WriteName("value");
                serializer.Serialize(BsonSerializationContext.CreateRoot(writer), value);
                writer.WriteEndDocument();
            }

            return document["value"];
        }
    }
}
