/*
 * Extensions on Type and TypeInfo for assignability, default values, default constructors and
 * walking base types. Default-value and constructor checks are passed to ReflectionHelper. Base
 * type, declared members and assignability are read through GetTypeInfo.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CyroRex.Reflection.Helpers;

namespace CyroRex.Reflection.Extensions
{
    public static class TypeExtensions
    {
        public static bool IsAssignableTo(this Type self, Type toType)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (toType == null)
            {
                throw new ArgumentNullException(nameof(toType));
            }

            // The check is reversed: toType must accept self. For example,
            // typeof(string).IsAssignableTo(typeof(object)) is true because object is assignable
            // from string.
            return toType.GetTypeInfo()
                .IsAssignableFrom(self.GetTypeInfo());
        }

        public static object GetDefaultValue(this Type self)
        {
            return ReflectionHelper.GetDefaultValue(self);
        }

        public static bool HasDefaultConstructor(this Type self)
        {
            return ReflectionHelper.HasDefaultConstructor(self);
        }

        public static bool HasDefaultConstructor(this TypeInfo self)
        {
            return ReflectionHelper.HasDefaultConstructor(self);
        }

        public static Type GetBaseType(this Type type)
        {
            return type.GetTypeInfo()
                .BaseType;
        }

        public static IEnumerable<MemberInfo> GetDeclaredMembers(this Type type)
        {
            return type.GetTypeInfo()
                .DeclaredMembers;
        }

        /// <summary>
        /// Yields the type itself first, then each base type in turn. For string that gives string
        /// and then object, and the loop ends when object's BaseType is null.
        /// </summary>
        public static IEnumerable<Type> GetTypeInheritance(this Type type)
        {
            Type baseType;
            yield return type;

            while ((baseType = type.GetBaseType()) != null)
            {
                yield return baseType;
                type = baseType;
            }
        }
    }
}
