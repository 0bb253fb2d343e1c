using System;
using System.Reflection;

namespace CyroRex.Reflection.Extensions
{
    using Helpers;

    /// <summary>
    /// Extension methods defied for <see cref="MemberInfo"/> type.
    /// </summary>
    public static class MemberInfoExtensions
    {
        internal static bool IsPropertyOrFieldMemberType(this MemberInfo member)
        {
            return ReflectionHelper.IsPropertyOrFieldMemberType(member);
        }

        /// <summary>
        /// Gets underlying type for field or property.
        /// </summary>
        /// <param name="member">Member for which to get underlying type.</param>
        /// <returns>Underlying type for field or property.</returns>
        public static Type GetUnderlyingType(this MemberInfo member)
        {
            if (member is null)
            {
                throw new ArgumentNullException(nameof(member));
            }

            switch (member.MemberType)
            {
                case MemberTypes.Field:
                    return ((FieldInfo)member).FieldType;
                case MemberTypes.Property:
                    return ((PropertyInfo)member).PropertyType;
                case MemberTypes.Event:
                    // Events are accepted so that their handler delegate type can be returned.
                    return ((EventInfo)member).EventHandlerType;
                default:
                    throw new ArgumentException("MemberInfo must be of type FieldInfo, PropertyInfo or EventInfo.", nameof(member));
            }
        }

        /// <summary>
        /// Returns whether <see cref="PropertyInfo"/> is indexer property.
        /// <para>Method returns false if member is field or not indexer property.</para>
        /// </summary>
        /// <param name="member">Member to check whether it's indexer property.</param>
        /// <returns>
        /// 	<c>true</c> if specified member is indexer property; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsIndexerProperty(this MemberInfo member)
        {
            if (member is null)
            {
                throw new ArgumentNullException(nameof(member));
            }

            PropertyInfo? property = member as PropertyInfo;
            return property != null && property.IsIndexerProperty();
        }

        /// <summary>
        /// Returns whether <see cref="PropertyInfo"/> is indexer property.
        /// </summary>
        /// <param name="property">Property to check whether it's indexer property.</param>
        /// <returns>
        /// 	<c>true</c> if specified property is indexer property; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsIndexerProperty(this PropertyInfo property)
        {
            if (property is null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            // A property is an indexer when its getter or setter takes parameters, as with
            // this[int].
            return property.GetIndexParameters().Length != 0;
        }
    }
}
