/*
 * Extension methods that read and write an object's properties and fields, either by member name
 * or by a lambda that selects the member. Most of them forward to ReflectionHelper. The typed
 * property setter gets the PropertyInfo from the expression and writes through an accessor from
 * MemberHelper. The typed field setter gets the FieldInfo from the expression and writes with
 * FieldInfo.SetValue.
 */
using CyroRex.Reflection.Helpers;
using System;
using System.Linq.Expressions;

namespace CyroRex.Reflection.Extensions
{
    public static class ReflectionExtensions
    {
        public static object GetPropertyValue(this object obj, string propertyName)
        {
            return ReflectionHelper.GetPropertyValue(obj, propertyName);
        }

        /// <summary>
        /// T is inferred from the static type of obj, so the lambda is checked at compile time
        /// against that type and U becomes the member's type.
        /// </summary>
        public static U GetPropertyValue<T, U>(this T obj, Expression<Func<T, U>> propertyExpression)
        {
            return ReflectionHelper.GetPropertyValue(obj, propertyExpression);
        }

        public static void SetPropertyValue(this object obj, string propertyName, object value)
        {
            ReflectionHelper.SetPropertyValue(obj, propertyName, value);
        }

        public static void SetPropertyValue<T, U>(this T obj, Expression<Func<T, U>> propertyExpression, U value)
        {
            var propertyInfo = ReflectionHelper.GetPropertyInfo(propertyExpression);

            MemberHelper.GetAccessor(propertyInfo).SetValue(obj, value);
        }

        public static object GetFieldValue(this object obj, string fieldName)
        {
            return ReflectionHelper.GetFieldValue(obj, fieldName);
        }

        public static U GetFieldValue<T, U>(this T obj, Expression<Func<T, U>> fieldExpression)
        {
            return ReflectionHelper.GetFieldValue(obj, fieldExpression);
        }

        public static void SetFieldValue(this object obj, string fieldName, object value)
        {
            ReflectionHelper.SetFieldValue(obj, fieldName, value);
        }

        public static void SetFieldValue<T, U>(this T obj, Expression<Func<T, U>> fieldExpression, U value)
        {
            var fieldInfo = ReflectionHelper.GetFieldInfo(fieldExpression);

            fieldInfo.SetValue(obj, value);
        }
    }
}
