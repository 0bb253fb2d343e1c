using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Enum = System.Enum;

namespace CyroRex.Reflection.Extensions
{
    using Helpers;

    /// <summary>
    /// Extension methods defined for enum types.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Gets specific attribute of enum member.
        /// </summary>
        /// <typeparam name="TAttribute">Type of attribute to find.</typeparam>
        /// <typeparam name="V">Type of enum member which attribute should be returned.</typeparam>
        /// <param name="enumValue">Enum member which attribute should be returned.</param>
        /// <returns>Attribute with specified type and defined on specified enum member</returns>
        public static TAttribute GetAttribute<TAttribute, V>(this Enum enumValue)
            where TAttribute : Attribute
        {
            // V is never used, so callers must supply it explicitly.
            return ReflectionHelper.GetAttribute<TAttribute>(enumValue);
        }

        /// <summary>
        /// Gets all flags withing enum variable.
        /// </summary>
        /// <param name="input">Enum variable whose flags to get.</param>
        /// <returns>Sequence of flags defined on input enum variable.</returns>
        public static IEnumerable<Enum> GetFlags(this Enum input)
        {
            Type enumType = input.GetType();

            // Only the enum type's own Flags attribute counts, so plain enums throw on the first
            // enumeration.
            if (!enumType.GetTypeInfo().IsDefined(typeof(FlagsAttribute), false))
            {
                throw new ArgumentException("Specified enum type is not marked with Flags attribute.", nameof(input));
            }

            Array enumValues = Enum.GetValues(enumType);
            foreach (Enum value in enumValues)
            {
                // HasFlag is always true for a member whose value is zero, so such a member is
                // yielded for every input. Combined members whose bits are all set are yielded as
                // well.
                if (input.HasFlag(value))
                {
                    yield return value;
                }
            }
        }

        /// <summary>
        /// Determines whether this enum value has single flag set.
        /// </summary>
        /// <param name="input">Enum value to check for single flag.</param>
        /// <returns>
        /// 	<c>true</c> if this enum value has single flag set; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasSingleFlag(this Enum input)
        {
            // A zero-valued member is not counted. A combined member still counts, so a single set
            // bit can still give a count above one.
            return GetFlags(input).Count(f => !f.Equals(Enum.ToObject(f.GetType(), 0))) == 1;
        }

        /// <summary>
        /// Gets the difference between two enum variables.
        /// <para>If two enum variables contain the same flags, method returns empty sequence.</para>
        /// </summary>
        /// <param name="type">Enum to check difference of.</param>
        /// <param name="flag">Enum to check difference against.</param>
        public static IEnumerable<Enum> GetDifference(this Enum type, Enum flag)
        {
            var baseTypeFlags = type.GetFlags();

            // A null flag gives every flag of the first value.
            if (flag is null)
            {
                return baseTypeFlags;
            }

            var flags = GetFlags(flag);

            // Except also removes duplicates, and the result is lazy, so both flags checks run
            // only when the result is enumerated.
            return baseTypeFlags.Except(flags);
        }
    }
}
