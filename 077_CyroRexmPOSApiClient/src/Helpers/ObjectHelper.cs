/*
 * Turns an object into a dictionary that maps property names to values by reflection; ApiUrlHelper
 * uses it to build query parameters from query and pagination objects.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CyroRex.Reflection.Extensions;

namespace CyroRex.mPOS.ApiClient.Helpers
{
    internal static class ObjectHelper
    {
        public static Dictionary<string, object> ToDictionary(object obj)
        {
            // DeclaredOnly limits the default to properties written on the runtime type itself:
            // for B derived from A, only B's own public properties appear.
            const BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
            return ToDictionary(obj, bindingFlags);
        }

        public static Dictionary<string, object> ToDictionary(object obj, BindingFlags bindingFlags)
        {
            if (obj == null) {
                throw new ArgumentNullException(nameof(obj));
            }

            var properties = obj.GetType().GetProperties(bindingFlags);
            var dictionary = new Dictionary<string, object>();

            foreach (var property in properties) {
                // Indexers are skipped because reading one needs index arguments, and GetValue is
                // not given any here.
                if (property.IsIndexerProperty()) {
                    continue;
                }

                string key = property.Name;
                object value = property.GetValue(obj, null);
                dictionary.Add(key, value);
            }

            return dictionary;
        }
    }
}
