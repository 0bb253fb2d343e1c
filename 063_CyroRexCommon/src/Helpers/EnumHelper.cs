/*
 * Enum utilities for listing an enum's values, splitting a flags value into its members, and
 * checking an int against an enum's declared values.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.Common.Helpers
{
    public static class EnumHelper
    {
        #region Static Methods

        public static T[] GetValues<T>()
        {
            return (T[])Enum.GetValues(typeof(T));
        }

        public static IEnumerable<Enum> GetFlags(Enum input)
        {
            // A member whose value is 0 always passes HasFlag, so it is yielded for every input.
            foreach (Enum value in Enum.GetValues(input.GetType()))
                if (input.HasFlag(value))
                    yield return value;
        }


        public static bool TryParseEnum<TEnum>(this int enumValue, out TEnum retVal)
            where TEnum : struct
        {
            retVal = new TEnum();
            // Only declared values pass: with members 1 and 2, the combined value 3 returns false
            // and leaves the default.
            bool isValid = Enum.IsDefined(typeof(TEnum), enumValue);
            if (isValid)
                retVal = (TEnum)Enum.ToObject(typeof(TEnum), enumValue);
            return isValid;
        }

        #endregion Static Methods
    }
}
