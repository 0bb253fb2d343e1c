/*
 * Writes a BSON document member by member through a fluent chain: Start writes the document start,
 * each WriteMember writes an element name and then serializes a value with BsonSerializer, and End
 * closes the document, so the calls must run in that order on the same writer. Member values are
 * read from the wrapped object through compiled getters, cached per member name and shared by all
 * writers of the same TClass.
 */
namespace CyroRex.Data.MongoDB.Serialization {
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Reflection;
    using global::MongoDB.Bson.IO;
    using global::MongoDB.Bson.Serialization;
    using CyroRex.Reflection.Helpers;

    public sealed class BsonFluentDocumentWriter<TClass> : BsonFluentWriter {
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each TClass has its own
        /// cache and lock.
        /// </summary>
        private static object memberGetterCacheLocker;
        private static IDictionary<string, Func<object, object>> memberGetterCache;

        private readonly TClass document;

        static BsonFluentDocumentWriter() {
            memberGetterCacheLocker = new object();
            memberGetterCache = new Dictionary<string, Func<object, object>>();
        }

        public BsonFluentDocumentWriter(IBsonWriter writer, TClass document) : base(writer, document) {
            this.document = document;
        }

        public BsonFluentDocumentWriter<TClass> Start() {
            Writer.WriteStartDocument();

            return this;
        }

        public BsonFluentDocumentWriter<TClass> WriteMember<TMember>(Expression<Func<TClass, TMember>> memberExpression) {
            MemberInfo member = ReflectionHelper.GetPropertyOrFieldInfo(memberExpression);
            string memberName = member.Name;

            // The element name written is the C# member name, e.g. x => x.Age writes "Age".
            TMember memberValue = GetMemberValue<TMember>(document, memberName, member);

            WriteMember(memberName, memberValue);

            return this;
        }

        /// <summary>
        /// Reads the value through the lambda but writes it under a caller-chosen element name.
        /// </summary>
        public BsonFluentDocumentWriter<TClass> WriteMember<TMember>(string memberName,
            Expression<Func<TClass, TMember>> memberExpression) {
            MemberInfo member = ReflectionHelper.GetPropertyOrFieldInfo(memberExpression);

            TMember memberValue = GetMemberValue<TMember>(document, member.Name, member);

            WriteMember(memberName, memberValue);

            return this;
        }

        public BsonFluentDocumentWriter<TClass> WriteMember<TMember>(string memberName, TMember memberValue) {
            Writer.WriteName(memberName);
            // Serialized through BsonSerializer with TMember as the nominal type.
            BsonSerializer.Serialize(Writer, memberValue);

            return this;
        }

        public void End() {
            Writer.WriteEndDocument();
        }

        public static BsonFluentDocumentWriter<TClass> Start(IBsonWriter bsonWriter, TClass obj) {
            var writer = new BsonFluentDocumentWriter<TClass>(bsonWriter, obj);
            writer.Start();

            return writer;
        }

        private TMember GetMemberValue<TMember>(TClass obj, string memberName, MemberInfo member) {
            Func<object, object> getter = GetGetter(memberName, member);

            // The cast restores the member's static type from the object the getter returns.
            return (TMember)getter(obj);
        }

        private Func<object, object> GetGetter(string memberName, MemberInfo member) {
            // The lock makes lookup and insertion atomic, so two threads asking for the same
            // member cannot both add it and make Add throw on a duplicate key.
            lock (memberGetterCacheLocker) {
                if (!memberGetterCache.TryGetValue(memberName, out Func<object, object> getter)) {
                    getter = CreateGetter(member);

                    memberGetterCache.Add(memberName, getter);
                }

                return getter;
            }
        }

        private static Func<object, object> CreateGetter(MemberInfo member) {
            var propertyInfo = member as PropertyInfo;

            // Private getters are accepted; only a property with no get accessor at all throws
            // MissingMemberException.
            if (propertyInfo != null && propertyInfo.GetGetMethod(true) == null) {
                throw new MissingMemberException($"The property '{propertyInfo.PropertyType.FullName} {propertyInfo.Name}' of class '{propertyInfo.DeclaringType.FullName}' has no \'get\' accessor.");
            }

            // Builds obj => (object)((DeclaringType)obj).Member and compiles it once, avoiding
            // per-call reflection; the final Convert boxes value-type members.
            ParameterExpression instance = Expression.Parameter(typeof(object), "obj");
            MemberExpression instanceMember = Expression.MakeMemberAccess(Expression.Convert(instance, member.DeclaringType), member);
            UnaryExpression instanceMemberConvert = Expression.Convert(instanceMember, typeof(object));
            Expression<Func<object, object>> getter = Expression.Lambda<Func<object, object>>(instanceMemberConvert, instance);

            return getter.Compile();
        }
    }
}
