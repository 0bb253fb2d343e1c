/*
 * Wraps a raw BsonDocument to read values either by element name or by a member lambda on TClass,
 * the lambda being reduced to its property or field name before the lookup.
 */
namespace CyroRex.Data.MongoDB.Serialization {
    using System;
    using System.Linq.Expressions;
    using CyroRex.Data.MongoDB.Extensions;
    using CyroRex.Reflection.Helpers;

    public class BsonDocument<TClass> {
        private readonly global::MongoDB.Bson.BsonDocument document;

        public BsonDocument(global::MongoDB.Bson.BsonDocument document) {
            if (document == null) {
                throw new ArgumentNullException(nameof(document));
            }

            this.document = document;
        }

        public global::MongoDB.Bson.BsonDocument Document {
            get { return document; }
        }

        /// <summary>
        /// Delegates to the GetValue extension for BsonDocument from
        /// CyroRex.Data.MongoDB.Extensions.
        /// </summary>
        public TMember GetValue<TMember>(string memberName) {
            return document.GetValue<TMember>(memberName);
        }

        public bool TryGetValue<TMember>(string propertyName, out TMember value) {
            return document.TryGetValue<TMember>(propertyName, out value);
        }

        /// <summary>
        /// The lookup uses the C# member name, e.g. x =&gt; x.Name reads the element named "Name",
        /// not any other element name a class map may assign.
        /// </summary>
        public TMember GetValue<TMember>(Expression<Func<TClass, TMember>> memberExpression) {
            string memberName = GetMemberName(memberExpression);

            return this.GetValue<TMember>(memberName);
        }

        public bool TryGetValue<TMember>(Expression<Func<TClass, TMember>> memberExpression, out TMember value) {
            string memberName = GetMemberName(memberExpression);

            return this.TryGetValue(memberName, out value);
        }

        private static string GetMemberName<TMember>(Expression<Func<TClass, TMember>> memberExpression) {
            return ReflectionHelper.GetPropertyOrFieldName(memberExpression);
        }
    }
}
