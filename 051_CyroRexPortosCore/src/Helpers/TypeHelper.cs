using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CyroRex.Portos.Core.Helpers
{
    public static class TypeHelper
    {
        /// <summary>
        /// The values of the public constants the type declares or inherits.
        /// </summary>
        public static IEnumerable<object> GetRawConstantValues(this Type type)
        {
            if (type is null) throw new ArgumentNullException(nameof(type));

            return type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .Where(f => f.IsLiteral && !f.IsInitOnly)
                .Select(f => f.GetRawConstantValue());
        }
    }
}
