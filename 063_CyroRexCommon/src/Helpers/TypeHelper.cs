/*
 * Looks types up in the Constants sets by exact match, so enums and Nullable forms such as int?
 * are neither numeric nor integral; a null type throws ArgumentNullException.
 */
using System;

namespace CyroRex.Common.Helpers
{
    public static class TypeHelper
    {
        #region Static Methods

        public static bool IsNumericType(Type type) =>
            type != null ? Constants.NumericTypes.Contains(type) :
                throw new ArgumentNullException(nameof(type));

        public static bool IsIntegralType(Type type) =>
            type != null ? Constants.IntegralNumberTypes.Contains(type) :
                throw new ArgumentNullException(nameof(type));

        #endregion Static Methods
    }
}
