using System.Collections.Generic;
using System.Reflection;

namespace CyroRex.Reflection
{
    /// <summary>
    /// Equality comparer of <see cref="PropertyInfoContext"/> objects for dictionary extensions.
    /// </summary>
    internal sealed class PropertyInfoContextComparer : IEqualityComparer<PropertyInfoContext>
    {
        #region Interface members

        /// <summary>
        /// Both the dictionary key's <see cref="MemberInfo"/> and dynamic index property's values check is performed.
        /// </summary>
        public bool Equals(PropertyInfoContext x, PropertyInfoContext y)
        {
            // Two null keys are also reported unequal.
            if (x == null || y == null)
            {
                return false;
            }
            // The static object.Equals treats two null index values as equal and otherwise calls
            // the first value's Equals.
            return Equals(x.PropertyInfo, y.PropertyInfo) && Equals(x.IndexValue, y.IndexValue);
        }

        /// <summary>
        /// Calculating the hash of the dictionary key.
        /// </summary>
        public int GetHashCode(PropertyInfoContext context)
        {
            const int prime = 16777619;
            // Unchecked keeps the constant's bit pattern as a negative int.
            const int offset = unchecked((int)2166136261);
            unchecked
            {
                int hash = offset;
                hash = (hash * prime) ^ context.PropertyInfo.GetHashCode();
                int? index = context.IndexValue?.GetHashCode();
                // An absent index value yields zero whatever the property, so all such keys share
                // one hash and are told apart only by Equals.
                return index == null ? 0 : (hash * prime) ^ index.GetValueOrDefault();
            }
        }

        #endregion
    }
}
