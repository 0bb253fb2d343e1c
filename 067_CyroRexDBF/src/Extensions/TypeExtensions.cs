/*
 * Reflection helpers for checking nullability and finding the properties that carry a given
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CyroRex.DBF.Extensions
{
    internal static class TypeExtensions
    {
        internal static bool IsNullable(this Type self)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));
            // Example: int gives false, while int? and string give true.
            return !self.IsValueType || (Nullable.GetUnderlyingType(self) != null);
        }

        /// <summary>
        /// Looks only at public properties; IsDefined also matches subclasses of TAttribute, so
        /// asking for DatabaseColumnAttribute finds CharColumnAttribute properties.
        /// </summary>
        public static IEnumerable<PropertyInfo> GetAllPropertiesByAttribute<TAttribute>(this Type type)
            where TAttribute : Attribute =>
            type.GetProperties().Where(prop => Attribute.IsDefined(prop, typeof(TAttribute)));
    }
}
