/*
 * Wraps the driver's static class-map registry. It registers a map only when the type has none
 * yet, and it finds the map for a type or, failing that, for a type it can be assigned to.
 */
using MongoDB.Bson.Serialization;
using System;
using System.Linq;
using System.Reflection;

namespace CyroRex.Data.MongoDB.Helpers
{
    public static class BsonClassMapHelper
    {
        public static void RegisterClassMapIfMissing<TClass>(Action<BsonClassMap<TClass>> classMapInitializer)
            where TClass : class
        {
            if (!BsonClassMap.IsClassMapRegistered(typeof(TClass)))
            {
                BsonClassMap.RegisterClassMap(classMapInitializer);
            }
        }

        public static BsonClassMap LookupClassMap<T>()
        {
            var registeredMaps = BsonClassMap.GetRegisteredClassMaps();
            var map = registeredMaps.FirstOrDefault(m => m.ClassType == typeof(T));
            if (map == null)
            {
                // Falls back to the first registered map, in registry order, whose class type is
                // assignable from T. Returns null when neither lookup matches.
                map = registeredMaps.FirstOrDefault(m => m.ClassType.GetTypeInfo().IsAssignableFrom(typeof(T)));
            }

            return map;
        }
    }
}
