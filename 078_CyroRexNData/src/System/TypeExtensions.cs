/*
 * Tells whether a variable of the given type can hold null.
 */
using System.Reflection;

namespace System
{
    internal static partial class TypeExtensions
    {
        #region Public Methods

        public static bool CanBeNull(this Type type)
        {
            if(type == null)
                throw new ArgumentNullException("type");

            // Reference types and Nullable<T> return true; int gives false, int? and string give
            // true.
            if(!type.GetTypeInfo().IsValueType || Nullable.GetUnderlyingType(type) != null)
                return true;

            return false;
        }

        #endregion
    }
}
