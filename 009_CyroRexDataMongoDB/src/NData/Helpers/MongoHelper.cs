/*
 * Resolves a dotted member path such as "Address.City" into the chain of BSON member maps, walking
 * the registered class maps from the document type one segment at a time.
 */
namespace CyroRex.Data.MongoDB.NData.Helpers {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using global::MongoDB.Bson.Serialization;

    internal static class MongoHelper {
        public static LinkedList<BsonMemberMap> GetBsonMemberPathMaps(Type documentType, string memberPath) {
            Type currentType = documentType;
            string[] paths = memberPath.Split('.');

            LinkedList<BsonMemberMap> result = new LinkedList<BsonMemberMap>();

            // Before each segment, a type that is or implements IEnumerable<T> is replaced by T,
            // so a path can step through a collection member, e.g. Orders.Total on a List<Order>
            // member looks up Total on Order.
            foreach (string path in paths) {
                if (TryGetElementType(currentType, out Type elementType)) {
                    currentType = elementType;
                }

                BsonClassMap classMap = BsonClassMap.LookupClassMap(currentType);
                BsonMemberMap memberMap = classMap.GetMemberMap(path);

                // An unknown segment throws instead of returning a partial path.
                if (memberMap == null) {
                    throw new InvalidOperationException(
                        $"Member '{path}' not found for class map of type '{classMap.ClassType}'.");
                }

                currentType = memberMap.MemberType;

                result.AddLast(memberMap);
            }

            return result;
        }

        private static bool TryGetElementType(Type type, out Type elementType) {
            // The type itself is checked before its interfaces, so a type that is IEnumerable<T>
            // is matched directly; otherwise the first matching interface wins.
            var elementTypes = from i in new[] { type }.Concat(type.GetTypeInfo().GetInterfaces())
                               let ti = i.GetTypeInfo()
                               where ti.IsGenericType && ti.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                               select ti;

            var interfaceElementType = elementTypes.FirstOrDefault();

            if (interfaceElementType != null) {
                elementType = interfaceElementType.GetGenericArguments().First();

                return true;
            }

            elementType = null;

            return false;
        }
    }
}
