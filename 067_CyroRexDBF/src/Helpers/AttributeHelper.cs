/*
 * Uses reflection and a lazily evaluated LINQ query to return the public properties of a given
 * type on which the attribute type TAttribute is defined.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CyroRex.DBF.Helpers
{
    internal class AttributeHelper
    {
        public static IEnumerable<PropertyInfo> GetAllPropertiesByAttribute<TAttribute>(System.Type type) where TAttribute : System.Attribute
        {
            return from prop in type.GetProperties()
                   where System.Attribute.IsDefined(prop, typeof(TAttribute))
                   select prop;
        }
    }
}
