/*
 * Builds a MongoDB $where filter whose JavaScript compares a document member, reached through a
 * member-map path, with a constant using the given operator.
 */
namespace CyroRex.Data.MongoDB.NData.Extensions {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using global::MongoDB.Bson;
    using global::MongoDB.Bson.Serialization;
    using global::MongoDB.Bson.Serialization.Serializers;
    using global::MongoDB.Driver;
    using CyroRex.NData;

    internal static class FilterDefinitionBuilder {
        public static FilterDefinition<TDocument> Where<TDocument>(this FilterDefinitionBuilder<TDocument> self,
            LinkedList<BsonMemberMap> memberPath,
            string javascriptOperator,
            object value) {

            string memberElementName = memberPath.ToElementName();

            // The serializer of the last map in the path decides how the value is rendered, so the
            // path must be non-empty.
            IBsonSerializer memberSerializer = memberPath.Last.Value.GetSerializer();

            memberElementName = "this." + memberElementName;

            string serializedValue;

            // Decimals stored as strings are wrapped in Number() so the comparison is numeric, and
            // the value is written as invariant-culture text; e.g. path Price, operator ">" and
            // 1.5m give "Number(this.Price) > 1.5".
            if (memberSerializer is DecimalSerializer decimalSerializer &&
                decimalSerializer.Representation == BsonType.String) {
                decimal valueDecimal = (decimal)value;

                memberElementName = $"Number({memberElementName})";
                serializedValue = valueDecimal.ToString(CultureInfo.InvariantCulture);
            }
            else {
                // Other values use their BsonValue JSON form, e.g. path Age, operator ">" and 5
                // give "this.Age > 5".
                serializedValue = BsonValue.Create(value).ToJson();
            }

            string javascriptExpression = memberElementName + " " + javascriptOperator + " " + serializedValue;

            return new BsonDocumentFilterDefinition<TDocument>(new BsonDocument("$where", javascriptExpression));
        }
    }
}
