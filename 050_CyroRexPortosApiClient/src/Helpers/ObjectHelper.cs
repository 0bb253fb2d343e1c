/*
 * Turns an object's properties into a name-to-value dictionary by reflection, skipping indexers;
 * ApiUrlHelper uses it to build query parameters from query and pagination objects. Null property
 * values are kept as entries.
 */
using System.Collections.Generic;
using System.Reflection;
using System;
using CyroRex.Reflection.Extensions;
namespace CyroRex.Portos.ApiClient.Helpers {
  internal static class ObjectHelper {
    public static Dictionary<string, object> ToDictionary(object obj) {
      // DeclaredOnly limits the default to properties declared on the runtime type itself, leaving
      // out inherited ones.
      var bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
      return ToDictionary(obj, bindingFlags);
    }
    public static Dictionary<string, object> ToDictionary(object obj, BindingFlags bindingFlags) {
      if (obj == null) {
        throw new ArgumentNullException(nameof(obj));
      }
      var properties = obj
        .GetType()
        .GetProperties(bindingFlags);

      var dictionary = new Dictionary<string, object>();
      foreach (var property in properties) {
        // An indexer needs index arguments, so reading it with GetValue(obj, null) could not work.
        if (property.IsIndexerProperty()) {
          continue;
        }
        var propertyName = property.Name;
        var propertyValue = property.GetValue(obj, null);
        // Add throws on a repeated name, which can occur when the flags omit DeclaredOnly and a
        // derived class hides a base property with a different type.
        dictionary.Add(propertyName, propertyValue);
      }
      return dictionary;
    }
  }
}
