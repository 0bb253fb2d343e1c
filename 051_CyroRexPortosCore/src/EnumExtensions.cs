/*
 * Lets an enum value be tested for membership in a params list.
 */
using System;
using System.Linq;

namespace CyroRex.Portos.Core;

public static class EnumExtensions
{
    public static bool IsOneOf<T>(this T @enum, params T[] values) where T : Enum
    {
        return values.Contains(@enum);
    }
}
