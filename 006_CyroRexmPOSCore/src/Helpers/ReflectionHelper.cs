/*
 * Returns the values of a type's public static constants. IsLiteral without IsInitOnly selects
 * const fields and leaves out static readonly ones, and GetRawConstantValue reads each value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CyroRex.mPOS.Core.Helpers
{
    internal static class ReflectionHelper
    {
        public static IEnumerable<Object> GetRawConstantValues(Type type)
        {
            const BindingFlags bindingFilter = BindingFlags.Public | BindingFlags.Static;

            return type.GetTypeInfo()
                .GetFields(bindingFilter)
                .Where(i => i.IsLiteral && !i.IsInitOnly)
                .Select(i => i.GetRawConstantValue());
        }
    }
}
