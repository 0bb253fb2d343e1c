/*
 * Extension methods on object that check whether a value equals its type's default value by
 * calling ReflectionHelper. The obsolete HasDefaultValue name forwards to EqualsDefaultValue.
 */
using System;
using CyroRex.Reflection.Helpers;

namespace CyroRex.Reflection.Extensions
{
    public static class ObjectExtensions
    {
        [Obsolete("Use EqualsDefaultValue instead.")]
        public static bool HasDefaultValue(this object obj)
        {
            return EqualsDefaultValue(obj);
        }

        public static bool EqualsDefaultValue(this object obj)
        {
            return ReflectionHelper.EqualsDefaultValue<object>(obj);
        }
    }
}
