/*
 * Forwards every property accessor request unchanged to MemberHelper and returns its result, so
 * behaviour, validation and any errors all come from there; this class only keeps these entry
 * points available under an obsolete mark.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace CyroRex.Reflection.Helpers
{
    /// <summary>
    /// Callers still compile, but each use raises an obsolete warning that points them to
    /// MemberHelper.
    /// </summary>
    [Obsolete("Use MemberHelper instead.")]
    public static class PropertyHelper
    {
        public static IPropertyAccessor GetAccessor(PropertyInfo propertyInfo)
        {
            return MemberHelper.GetAccessor(propertyInfo);
        }

        /// <summary>
        /// The index value is passed through as given; nothing here checks it against the
        /// property's index parameters.
        /// </summary>
        public static IPropertyAccessor GetAccessor(PropertyInfo propertyInfo, object indexValue)
        {
            return MemberHelper.GetAccessor(propertyInfo, indexValue);
        }

        /// <inheritdoc cref="IPropertyValueAccessor"/>
        public static IPropertyValueAccessor GetValueAccessor(PropertyInfo propertyInfo)
        {
            return MemberHelper.GetValueAccessor(propertyInfo);
        }

        /// <inheritdoc cref="IPropertyValueAccessor"/>
        public static IPropertyValueAccessor GetValueAccessor(PropertyInfo propertyInfo, object indexValue)
        {
            return MemberHelper.GetValueAccessor(propertyInfo, indexValue);
        }

        public static IPropertyAccessor CreateAccessor(PropertyInfo propertyInfo)
        {
            return MemberHelper.CreateAccessor(propertyInfo);
        }

        /// <summary>
        /// Same pairing as GetAccessor: the overload with an index value differs only in forwarding
        /// that extra argument.
        /// </summary>
        public static IPropertyAccessor CreateAccessor(PropertyInfo propertyInfo, object indexValue)
        {
            return MemberHelper.CreateAccessor(propertyInfo, indexValue);
        }

        /// <inheritdoc cref="IPropertyValueAccessor"/>
        public static IPropertyValueAccessor CreateValueAccessor(PropertyInfo propertyInfo)
        {
            return MemberHelper.CreateValueAccessor(propertyInfo);
        }

        /// <inheritdoc cref="IPropertyValueAccessor"/>
        public static IPropertyValueAccessor CreateValueAccessor(PropertyInfo propertyInfo, object indexValue)
        {
            return MemberHelper.CreateValueAccessor(propertyInfo, indexValue);
        }
    }
}
