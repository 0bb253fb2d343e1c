/*
 * Uses reflection to test whether an object or type is a constructed Setting<T>, to extract its T,
 * and to build a Setting<T> for a type known only at run time.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace CyroRex.Configuration
{
    public static class Setting
    {
        public static bool IsSetting(object value)
        {
            var type = value?.GetType();
            return type != null && IsSetting(type);
        }

        /// <summary>
        /// Only a constructed Setting&lt;&gt; type matches, so a non-generic class derived from
        /// Setting&lt;int&gt; returns false.
        /// </summary>
        public static bool IsSetting(Type type)
            => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Setting<>);

        public static bool IsSetting(object value, [NotNullWhen(true)] out Type underlyingType)
        {
            underlyingType = GetUnderlyingType(value);
            return underlyingType != null;
        }

        public static bool IsSetting(Type type, [NotNullWhen(true)] out Type underlyingType)
        {
            underlyingType = GetUnderlyingType(type);
            return underlyingType != null;
        }

        /// <summary>
        /// Activator looks for a Setting&lt;valueType&gt; constructor that accepts a bool and the
        /// value, so the value must fit valueType; for example, Create(typeof(int), true, 5) builds
        /// a Setting&lt;int&gt;.
        /// </summary>
        public static ISetting Create(Type valueType, bool isSet, object value)
            => (ISetting)Activator.CreateInstance(typeof(Setting<>).MakeGenericType(valueType), isSet, value);

        public static Type GetUnderlyingType(object value)
        {
            var type = value?.GetType();
            return type == null ? null : GetUnderlyingType(type);
        }

        /// <summary>
        /// Setting&lt;string&gt; gives typeof(string), and any other type gives null, which the out
        /// overloads above turn into false.
        /// </summary>
        public static Type GetUnderlyingType(Type type) => IsSetting(type) ? type.GetGenericArguments().First() : null;
    }
}
