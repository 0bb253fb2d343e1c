using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using Enum = System.Enum;

namespace CyroRex.Reflection.Helpers
{
    using Extensions;
    using Internals;

    /// <summary>
    /// Helper class for common reflection operations.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// Gets activator method for specified constructor.
        /// </summary>
        /// <param name="ctor">Constructor for which activator method needs to be generated.</param>
        public static ObjectActivator GetActivator(ConstructorInfo ctor)
        {
            if (ctor is null)
            {
                throw new ArgumentNullException(nameof(ctor));
            }

            // The compiled delegate takes an object array whose length and element order must
            // match the constructor's parameter list; each element is cast to its parameter type,
            // so a wrong element type fails with an invalid cast when the delegate runs.
            ParameterInfo[] parameters = ctor.GetParameters();
            ParameterExpression paramsInfo = Expression.Parameter(typeof(object[]), "args");
            Expression[] argsExp = new Expression[parameters.Length];

            for (int i = 0; i < parameters.Length; i++)
            {
                Expression index = Expression.Constant(i);
                Type paramType = parameters[i].ParameterType;
                Expression paramAccessorExp = Expression.ArrayIndex(paramsInfo, index);
                // Convert unboxes value-type arguments, so a null element for a value-type
                // parameter throws when the delegate is invoked.
                Expression paramCastExp = Expression.Convert(paramAccessorExp, paramType);
                argsExp[i] = paramCastExp;
            }

            NewExpression newExp = Expression.New(ctor, argsExp);
            // Compiling is costly; callers that create many instances should keep the returned
            // delegate instead of calling this method again.
            return Expression.Lambda<ObjectActivator>(newExp, paramsInfo).Compile();
        }

        public static IEnumerable<MemberInfo> GetMemberPath<T>(Expression<Func<T>> expression)
        {
            if (expression is null)
            {
                throw new ArgumentNullException(nameof(expression));
            }

            return GetMemberPath(expression.Body);
        }

        public static IEnumerable<MemberInfo> GetMemberPath<T>(Expression<Func<T, object>> expression)
        {
            if (expression is null)
            {
                throw new ArgumentNullException(nameof(expression));
            }

            return GetMemberPath(expression.Body);
        }

        public static IEnumerable<MemberInfo> GetMemberPath<T, U>(Expression<Func<T, U>> expression)
        {
            if (expression is null)
            {
                throw new ArgumentNullException(nameof(expression));
            }

            return GetMemberPath(expression.Body);
        }

        private static IEnumerable<MemberInfo> GetMemberPath(Expression expression)
        {
            // Only field and property accesses are collected; the visitor records them from the
            // outermost access inward.
            MemberVisitor visitor = new MemberVisitor(MemberTypes.Field | MemberTypes.Property);
            visitor.Visit(expression);
            // The visitor records members outermost first, so the list is reversed to run from the
            // root. For x => x.A.B it yields A, then B.
            return Enumerable.Reverse(visitor.Path);
        }

        public static IEnumerable<MemberInfo> GetMemberPath(Type type, string fullMemberName)
        {
            return GetMemberPath(type, fullMemberName, strict: true);
        }

        public static IEnumerable<MemberInfo> GetMemberPath(Type type, string fullMemberName, bool strict)
        {
            if (fullMemberName is null)
            {
                throw new ArgumentNullException(nameof(fullMemberName));
            }

            MemberInfo? member = null;
            // A path such as "Course.Name" is split on dots; an empty segment, as in "A..B", finds
            // no member and throws in strict mode.
            string[] memberNames = fullMemberName.Split('.');

            // The index only advances once a member is found, because a nullable step retries the
            // same name on the underlying type.
            for (int i = 0; i < memberNames.Length;)
            {
                string memberName = memberNames[i];
                Type memberType = GetCurrentType(member, type, strict);
                var memberProp = GetPropertyOrFieldInfo(memberType, memberName);

                if (memberProp is null)
                {
                    // In non-strict mode a member of type Nullable<T> is looked up on T. Resetting
                    // member to null makes GetCurrentType use the new root type.
                    if (!strict && IsNullableType(memberType))
                    {
                        type = Nullable.GetUnderlyingType(memberType)!;
                        member = null;
                    }
                    else
                    {
                        throw new InvalidOperationException($"No member was found with name '{memberName}' for type '{memberType}'.");
                    }
                }
                else
                {
                    // The sequence is lazy, so a missing member throws only when enumeration
                    // reaches it, not when this method is called.
                    yield return member = memberProp;
                    i++;
                }
            }
        }

        /// <inheritdoc cref="HasMember(Type, string, bool)"/>
        public static bool HasMember(this Type type, string memberPath)
        {
            return HasMember(type, memberPath, strict: true);
        }

        /// <summary>
        /// Checks if the specified <paramref name="type"/> has member with name <paramref name="memberPath"/>.
        /// </summary>
        /// <param name="type">The type to check.</param>
        /// <param name="memberPath">The name of the member. Nested members must beby separated by '.'.</param>
        /// <param name="strict">If <paramref name="strict"/> is set to false when then type of member is generic <see cref="IEnumerable{T}"/>, member T will be used as a type. Additionally, nullable types will be resolved to underlying type.</param>
        /// <returns></returns>
        public static bool HasMember(this Type type, string memberPath, bool strict)
        {
            if (memberPath is null)
            {
                throw new ArgumentNullException(nameof(memberPath));
            }

            MemberInfo? member = null;
            string[] memberNames = memberPath.Split('.');

            // This loop follows the same rules as GetMemberPath, but returns false where that
            // method throws.
            for (int i = 0; i < memberNames.Length;)
            {
                string memberName = memberNames[i];
                Type memberType = GetCurrentType(member, type, strict);
                member = GetPropertyOrFieldInfo(memberType, memberName);

                if (member is null)
                {
                    if (!strict && IsNullableType(memberType))
                    {
                        type = Nullable.GetUnderlyingType(memberType)!;
                        member = null;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    i++;
                }
            }

            return true;
        }

        private static Type GetCurrentType(MemberInfo? member, Type type, bool strict)
        {
            // Before the first step no member exists yet, so the root type is used.
            var memberType = member?.GetUnderlyingType() ?? type;

            // In non-strict mode a collection step continues on its element type, so "Items.Name"
            // resolves Name on T. A type with more than one IEnumerable<T> is left as is.
            if (!strict && IsGenericEnumerableType(memberType))
            {
                var genericTypes = GetEnumerableGenericTypeArguments(memberType);

                if (genericTypes.Length == 1)
                {
                    memberType = genericTypes.First();
                }
            }

            return memberType;
        }

        /// <summary>
        /// Gets the name of property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyExpression">Expression which specifies the property.</param>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            return GetPropertyInfo(propertyExpression).Name;
        }

        /// <summary>
        /// Gets the name of property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyExpression">Expression which specifies the property.</param>
        public static string GetPropertyName<T, U>(Expression<Func<T, U>> propertyExpression)
        {
            return GetPropertyInfo(propertyExpression).Name;
        }

        /// <summary>
        /// Gets the PropertyInfo object of an auto implemented properties specified by the expression.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyExpression">Expression which specifies the property.</param>
        public static PropertyInfo GetPropertyInfo<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression is null)
            {
                throw new ArgumentNullException(nameof(propertyExpression));
            }

            return (PropertyInfo)GetMemberInfoFromExpression(propertyExpression.Body, MemberTypes.Property);
        }

        /// <inheritdoc cref="GetPropertyInfo{T}(Expression{Func{T}})"/>
        public static PropertyInfo GetPropertyInfo<T, U>(Expression<Func<T, U>> propertyExpression)
        {
            if (propertyExpression is null)
            {
                throw new ArgumentNullException(nameof(propertyExpression));
            }

            return (PropertyInfo)GetMemberInfoFromExpression(propertyExpression.Body, MemberTypes.Property);
        }

        /// <summary>
        /// Gets the name of field.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fieldExpression">Expression which specifies the field.</param>
        public static string GetFieldName<T>(Expression<Func<T>> fieldExpression)
        {
            return GetFieldInfo(fieldExpression).Name;
        }

        /// <summary>
        /// Gets the name of field.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fieldExpression">Expression which specifies the field.</param>
        public static string GetFieldName<T, U>(Expression<Func<T, U>> fieldExpression)
        {
            return GetFieldInfo(fieldExpression).Name;
        }

        /// <summary>
        /// Gets the FieldInfo object of an auto implemented fields specified by the expression.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fieldExpression">Expression which specifies the field.</param>
        public static FieldInfo GetFieldInfo<T>(Expression<Func<T>> fieldExpression)
        {
            if (fieldExpression is null)
            {
                throw new ArgumentNullException(nameof(fieldExpression));
            }

            return (FieldInfo)GetMemberInfoFromExpression(fieldExpression.Body, MemberTypes.Field);
        }

        /// <inheritdoc cref="GetFieldInfo{T}(Expression{Func{T}})"/>
        public static FieldInfo GetFieldInfo<T, U>(Expression<Func<T, U>> fieldExpression)
        {
            if (fieldExpression is null)
            {
                throw new ArgumentNullException(nameof(fieldExpression));
            }

            return (FieldInfo)GetMemberInfoFromExpression(fieldExpression.Body, MemberTypes.Field);
        }

        /// <summary>
        /// Gets the name of property or field.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="memberExpression">Expression which specifies the property or field.</param>
        public static string GetPropertyOrFieldName<T>(Expression<Func<T>> memberExpression)
        {
            return GetPropertyOrFieldInfo(memberExpression).Name;
        }

        /// <summary>
        /// Gets the name of property or field.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="memberExpression">Expression which specifies the property or field.</param>
        public static string GetPropertyOrFieldName<T, U>(Expression<Func<T, U>> memberExpression)
        {
            return GetPropertyOrFieldInfo(memberExpression).Name;
        }

        internal static bool IsPropertyOrFieldMemberType(MemberInfo memberInfo)
        {
            if (memberInfo is null)
            {
                throw new ArgumentNullException(nameof(memberInfo));
            }

            return memberInfo.MemberType == MemberTypes.Property || memberInfo.MemberType == MemberTypes.Field;
        }

        /// <summary>
        /// Gets property or field information (<see cref="PropertyInfo"/> or <see cref="FieldInfo"/>) of specified type and name.
        /// </summary>
        /// <param name="type">Type of object to get property or field information.</param>
        /// <param name="name">Name of property or field to get.</param>
        public static MemberInfo? GetPropertyOrFieldInfo(Type type, string name)
        {
            if (type is null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            const BindingFlags memberTypeBindingAttr = BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.GetField;
            // Only public instance fields and properties are matched, and names are compared
            // case-sensitively.
            MemberInfo[] members = type.GetMembers(memberTypeBindingAttr).Where(static i => IsPropertyOrFieldMemberType(i)).Where(i => i.Name == name).ToArray();

            switch (members.Length)
            {
                case 0:
                    return null;
                case 1:
                    return members.First();
                default:
                    // More than one match can occur when a derived type hides a member of its base
                    // with new.
                    throw new AmbiguousMatchException($"Multiple matches found for member name '{name}' of type '{type}'.");
            }
        }

        /// <inheritdoc cref="GetPropertyOrFieldInfo{T}(Expression{Func{T}})"/>
        public static MemberInfo GetPropertyOrFieldInfo<T>(Expression<Func<T>> memberExpression)
        {
            if (memberExpression is null)
            {
                throw new ArgumentNullException(nameof(memberExpression));
            }

            return GetMemberInfoFromExpression(memberExpression.Body, MemberTypes.Property | MemberTypes.Field);
        }

        /// <inheritdoc cref="GetPropertyOrFieldInfo{T}(Expression{Func{T}})"/>
        public static MemberInfo GetPropertyOrFieldInfo<T, U>(Expression<Func<T, U>> memberExpression)
        {
            if (memberExpression is null)
            {
                throw new ArgumentNullException(nameof(memberExpression));
            }

            return GetMemberInfoFromExpression(memberExpression.Body, MemberTypes.Property | MemberTypes.Field);
        }

        private static MemberInfo GetMemberInfoFromExpression(Expression expression, MemberTypes memberTypeSelector)
        {
            if (expression is null)
            {
                throw new ArgumentNullException(nameof(expression));
            }

            // A conversion such as boxing a value-type member to object wraps the access in a
            // UnaryExpression, which is unwrapped here. Any other non-member body fails this cast
            // with InvalidCastException instead of ArgumentException.
            MemberExpression? memberExpression = expression as MemberExpression ?? ((UnaryExpression)expression).Operand as MemberExpression;

            if (memberExpression is null)
            {
                throw new ArgumentException("The expression is not a member access expression.", nameof(memberExpression));
            }

            MemberInfo member = memberExpression.Member;
            MemberTypes memberType = member.MemberType;

            // The selector is a flags value, so Property | Field accepts either kind.
            if (!memberTypeSelector.HasFlag(memberType))
            {
                throw new ArgumentException("The expression does not satisfy member type selector", nameof(memberExpression));
            }

            return member;
        }

        /// <summary>
        /// Gets specific attribute of enum member.
        /// </summary>
        /// <typeparam name="TAttribute">Type of attribute to find.</typeparam>
        /// <param name="value">Enum member which attribute should be returned.</param>
        /// <returns>Attribute with specified type and defined on specified enum member</returns>
        public static TAttribute GetAttribute<TAttribute>(Enum value)
            where TAttribute : Attribute
        {
            if (value is null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            TAttribute attribute = default(TAttribute);

            // For a combined flags value or an undefined number, ToString names no single member,
            // so no member matches and the default, null, is returned.
            string enumStringValue = value.ToString();
            MemberInfo memberInfo = value.GetType().GetTypeInfo().
                                                    GetMember(enumStringValue).FirstOrDefault();

            if (memberInfo != null)
                attribute = (TAttribute)memberInfo.GetCustomAttribute(typeof(TAttribute));

            return attribute;
        }

        /// <summary>
        /// Method for testing type against default value.
        /// </summary>
        /// <remarks>
        /// This method is usually used for setting parameter default value.
        /// </remarks>
        /// <typeparam name="T">Type of argument to test.</typeparam>
        /// <param name="argument">Instance of type.</param>
        /// <returns>True if <c>Equals(default(T))</c> method returns true or if instance is of type null; false otherwise.</returns>
        public static bool EqualsDefaultValue<T>(T argument)
        {
            if (argument is null)
            {
                return true;
            }

            // For value types boxed through T, this compares against the default of T.
            if (argument.Equals(default(T)))
            {
                return true;
            }

            Type type = typeof(T);

            // A non-null Nullable<T> argument is never treated as the default, even when it holds
            // zero.
            if (Nullable.GetUnderlyingType(type) != null)
            {
                return false;
            }

            Type argumentType = argument.GetType();

            // When T is object or an interface, the argument is compared with a fresh default
            // instance of its runtime type. For example, a boxed 0 passed as object returns true.
            if (argumentType.GetTypeInfo().IsValueType && argumentType != type)
            {
                object? obj = Activator.CreateInstance(argumentType);

#pragma warning disable CS8602 // Dereference of a possibly null reference.
                return obj.Equals(argument);
#pragma warning restore CS8602 // Dereference of a possibly null reference.
            }
            return false;
        }

        /// <summary>
        /// Gets member value.
        /// </summary>
        /// <param name="obj">Object whose member value needs to be returned.</param>
        /// <param name="memberName">Name of member whose value should be returned. 
        /// This value is used to find the type member and must not be a path.</param>
        /// <returns>Value of member.</returns>
        public static object? GetValue(object obj, string memberName)
        {
            return GetValue(obj, memberName, false);
        }

        /// <summary>
        /// Gets member value.
        /// </summary>
        /// <param name="obj">Object whose member value needs to be returned.</param>
        /// <param name="fullMemberPath">Name of member whose value should be returned.</param>
        /// <param name="allowMemberPath">Allows <paramref name="fullMemberPath"/> to be a path to get the value of nested property or field.
        /// <para>If set to <c>true</c> <paramref name="fullMemberPath"/> can be the path to a nested property or field:
        /// <c>GetValue(student, "Course.Name")</c>.</para></param>
        /// <returns>Value of member.</returns>
        public static object? GetValue(object obj, string fullMemberPath, bool allowMemberPath)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            Type memberType = obj.GetType();
            // The path is always resolved in strict mode. A single name and a dotted path go
            // through the same resolution; the flag only rejects paths with more than one segment.
            var memberPath = GetMemberPath(memberType, fullMemberPath).ToList();

            if (memberPath.Count > 1 && !allowMemberPath)
            {
                throw new MissingMemberException($"Member '{fullMemberPath}' not found on type '{memberType}'.");
            }

            // Each step reads from the previous value, so a null in the middle of a path throws on
            // the next member access.
            foreach (var member in memberPath)
            {
                obj = GetValue(obj, member);
            }

            return obj;
        }

        /// <summary>
        /// Sets member value.
        /// </summary>
        /// <param name="obj">Object whose member value needs to be returned.</param>
        /// <param name="memberName">Name of member whose value should be set. This value is used to find the type member and must not be a path.</param>
        /// <param name="value">Value to set object member to.</param>
        public static void SetValue(object obj, string memberName, object? value)
        {
            if (obj is null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // This lookup includes non-public members, unlike the path lookups, and it can also
            // match methods, which then fail with NotSupportedException.
            var memberInfo = GetMemberInfo(obj, memberName);
            SetValue(obj, memberInfo, value);
        }

        /// <summary>
        /// Gets value of member broadcasted by the specified expression.
        /// </summary>
        /// <typeparam name="T">Type of object to return property value from.</typeparam>
        /// <typeparam name="U">Type of property to set property value to.</typeparam>
        /// <param name="obj">Object whose value to return.</param>
        /// <param name="memberExpression">Lambda expression which specifies the member.</param>
        /// <returns>Member value.</returns>
        public static object? GetValue<T, U>(T obj, Expression<Func<T, U>> memberExpression)
        {
            MemberInfo memberInfo = GetPropertyOrFieldInfo(memberExpression);

            return GetValue(obj!, memberInfo);
        }

        /// <summary>
        /// Sets value to the member broadcasted by the specified expression.
        /// </summary>
        /// <typeparam name="T">Type of object to set member to.</typeparam>
        /// <typeparam name="U">Type of member to set object to.</typeparam>
        /// <param name="obj">Object to set member to.</param>
        /// <param name="memberExpression">Lambda expression which specifies the member.</param>
        /// <param name="value">Value to set member to.</param>
        public static void SetValue<T, U>(T obj, Expression<Func<T, U>> memberExpression, U value)
        {
            MemberInfo memberInfo = GetPropertyOrFieldInfo(memberExpression);

            SetValue(obj, memberInfo, value);
        }

        private static object? GetValue(object obj, MemberInfo member)
        {
            switch (member.MemberType)
            {
                case MemberTypes.Field:
                    return ((FieldInfo)member).GetValue(obj);
                case MemberTypes.Property:
                    // Property reads go through accessors from MemberHelper, while fields use
                    // plain FieldInfo reflection.
                    return MemberHelper.GetAccessor((PropertyInfo)member).GetValue(obj);
                default:
                    throw new NotSupportedException("Unsupported member type. Field of Property is required.");
            }
        }

        private static void SetValue(object obj, MemberInfo member, object? value)
        {
            switch (member.MemberType)
            {
                case MemberTypes.Field:
                    ((FieldInfo)member).SetValue(obj, value);
                    return;
                case MemberTypes.Property:
                    MemberHelper.GetAccessor((PropertyInfo)member).SetValue(obj, value);
                    return;
                default:
                    throw new NotSupportedException("Unsupported member type. Field of Property is required.");
            }
        }

        /// <summary>
        /// Gets property value.
        /// </summary>
        /// <param name="obj">Object whose property value to return.</param>
        /// <param name="propertyName">Name of property whose value to get.</param>
        /// <returns>Value of a property specified by the <paramref name="propertyName"/>.</returns>
        public static object? GetPropertyValue(object obj, string propertyName)
        {
            var accessor = MemberHelper.GetValueAccessor(GetPropertyInfo(obj, propertyName));
            return accessor.GetValue(obj);
        }

        /// <summary>
        /// Gets value of property broadcasted by the specified expression.
        /// </summary>
        /// <typeparam name="T">Type of object to return property value from.</typeparam>
        /// <typeparam name="U">Type of property to set property value to.</typeparam>
        /// <param name="obj">Object whose value to return.</param>
        /// <param name="propertyExpression">Lambda expression which specifies the property.</param>
        /// <returns>Property value.</returns>
        public static U GetPropertyValue<T, U>(T obj, Expression<Func<T, U>> propertyExpression)
        {
            var accessor = MemberHelper.GetValueAccessor(GetPropertyInfo(propertyExpression));
            return (U)accessor.GetValue(obj);
        }

        /// <summary>
        /// Sets property value.
        /// </summary>
        /// <param name="obj">Object whose property to set.</param>
        /// <param name="propertyName">Name of property to set.</param>
        /// <param name="value">Value to set property to.</param>
        public static void SetPropertyValue(object obj, string propertyName, object? value)
        {
            MemberHelper.GetAccessor(GetPropertyInfo(obj, propertyName)).SetValue(obj, value);
        }

        /// <summary>
        /// Sets value to the property broadcasted by the specified expression.
        /// </summary>
        /// <typeparam name="TObject">Type of object to set property to.</typeparam>
        /// <typeparam name="TValue">Type of property to set object to.</typeparam>
        /// <param name="target">Object to set property to.</param>
        /// <param name="propertyExpression">Lambda expression which specifies the property.</param>
        /// <param name="value">Value to set property to.</param>
        public static void SetPropertyValue<TObject, TValue>(TObject target, Expression<Func<TObject, TValue>> propertyExpression, TValue value)
        {
            MemberHelper.GetAccessor(GetPropertyInfo(propertyExpression)).SetValue(target, value);
        }

        /// <summary>
        /// Gets field value.
        /// </summary>
        /// <param name="obj">Object whose field value to return.</param>
        /// <param name="fieldName"></param>
        /// <returns>Value of a field specified by the <paramref name="fieldName"/>.</returns>
        public static object? GetFieldValue(object obj, string fieldName)
        {
            return GetFieldInfo(obj, fieldName).GetValue(obj);
        }

        /// <summary>
        /// Gets value of field broadcasted by the specified expression.
        /// </summary>
        /// <typeparam name="T">Type of object to return field value from.</typeparam>
        /// <typeparam name="U">Type of field to set field value to.</typeparam>
        /// <param name="obj">Object whose value to return.</param>
        /// <param name="fieldExpression">Lambda expression which specifies the field.</param>
        /// <returns>Field value.</returns>
        public static U GetFieldValue<T, U>(T obj, Expression<Func<T, U>> fieldExpression)
        {
            var fieldInfo = GetFieldInfo(fieldExpression);
            return (U)fieldInfo.GetValue(obj)!;
        }

        /// <summary>
        /// Sets field value.
        /// </summary>
        /// <param name="obj">Object whose field to set.</param>
        /// <param name="fieldName">Name of field to set.</param>
        /// <param name="value">Value to set field to.</param>
        public static void SetFieldValue(object obj, string fieldName, object value)
        {
            GetFieldInfo(obj, fieldName).SetValue(obj, value);
        }

        /// <summary>
        /// Sets value to the field broadcasted by the specified expression.
        /// </summary>
        /// <typeparam name="TObject">Type of object to set field to.</typeparam>
        /// <typeparam name="TValue">Type of field to set object to.</typeparam>
        /// <param name="obj">Object to set field to.</param>
        /// <param name="fieldExpression">Lambda expression which specifies the field.</param>
        /// <param name="value">Value to set field to.</param>
        public static void SetFieldValue<TObject, TValue>(TObject obj, Expression<Func<TObject, TValue>> fieldExpression, TValue value)
        {
            GetFieldInfo(fieldExpression).SetValue(obj, value);
        }

        private static MemberInfo GetMemberInfo(object obj, string memberName)
        {
            var bindingAttributes = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            var members = obj.GetType().GetTypeInfo().GetMember(memberName, bindingAttributes);

            if (members.Length == 0)
            {
                throw new MissingMemberException(string.Format("Member '{0}' was not found on object '{1}'.", memberName, obj.GetType()));
            }

            if (members.Length == 1)
            {
                return members.First();
            }

            throw new AmbiguousMatchException();
        }

        private static PropertyInfo GetPropertyInfo(object obj, string propertyName)
        {
            const BindingFlags bindingAttr = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            // Non-public properties are included, and the result is null when no property matches.
            // Names are case-sensitive.
            return obj.GetType().GetTypeInfo().GetProperty(propertyName, bindingAttr);
        }

        /// <summary>
        /// Fields are searched from the runtime type upward, so private fields declared on base
        /// classes are also found.
        /// </summary>
        private static FieldInfo GetFieldInfo(object? obj, string fieldName)
        {
            if (obj is null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return GetFieldInfo(obj.GetType(), fieldName);
        }

        private static IEnumerable<FieldInfo> GetAllFields(Type? t)
        {
            if (t == null)
            {
                return Enumerable.Empty<FieldInfo>();
            }

            var bindingAttr = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            // The base chain is walked one level at a time because DeclaredOnly leaves out
            // inherited members, and private base fields would otherwise be missed.
            return t.GetTypeInfo().GetFields(bindingAttr).Concat(GetAllFields(t.GetTypeInfo().BaseType));
        }

        private static FieldInfo? GetFieldInfo(Type t, string fieldName)
        {
            const BindingFlags bindingAttr = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;

            var fields = t.GetTypeInfo().GetFields(bindingAttr);

            if (fields.Length > 0)
            {
                // The most derived declaration wins when a base class has a field with the same
                // name.
                var field = fields.FirstOrDefault(i => i.Name == fieldName);

                if (field != null)
                {
                    return field;
                }
            }

            var baseType = t.GetTypeInfo().BaseType;
            if (baseType != null)
            {
                return GetFieldInfo(baseType, fieldName);
            }

            return null;
        }

        /// <summary>
        /// Returns the default value for the specified type.
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static object? GetDefaultValue(Type self)
        {
            if (self.GetTypeInfo().IsValueType)
            {
                // Activator returns a zeroed instance for value types, so this equals default(T).
                return Activator.CreateInstance(self);
            }

            return null;
        }

        /// <summary>
        /// Returns whether specified type has default constructor.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool HasDefaultConstructor(Type t)
        {
            if (t is null)
            {
                throw new ArgumentNullException(nameof(t));
            }

            return HasDefaultConstructor(t.GetTypeInfo());
        }

        /// <summary>
        /// Returns whether specified type has default constructor.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool HasDefaultConstructor(TypeInfo t)
        {
            // Value types always count as having a default constructor, even when GetConstructor
            // finds none.
            return t.IsValueType || (t.GetConstructor(Type.EmptyTypes) != null);
        }

        public static PropertyInfo[] GetPropertiesWithAttribute<TAttribute>(Type type)
            where TAttribute : Attribute
        {
            const BindingFlags memberBindingAttr = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty;
            // Inherited attributes are not considered. Property-only binding flags still let
            // fields through, so only properties are kept from the result.
            return GetMembersWithAttribute(type, memberBindingAttr, typeof(TAttribute), false)
                        .OfType<PropertyInfo>()
                        .ToArray();
        }

        public static MemberInfo[] GetMembersWithAttribute<TAttribute>(Type type)
            where TAttribute : Attribute
        {
            const BindingFlags memberBindingAttr = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.GetProperty;
            return GetMembersWithAttribute(type, memberBindingAttr, typeof(TAttribute), false)
                         .Cast<MemberInfo>()
                         .ToArray();
        }

        private static bool IsNullableType(Type type)
        {
            return Nullable.GetUnderlyingType(type) != null;
        }

        /// <summary>
        /// Determines whether the specified type implements <see cref="IEnumerable{T}"/> generic interface, regardless of T.
        /// </summary>
        /// <param name="type">The type to be checked.</param>
        /// <returns>
        ///     <c>true</c> if the specified type implements <see cref="IEnumerable{T}"/> generic interface, regardless of T; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="type"/> is <see langword="null"/>.</exception>
        public static bool IsGenericEnumerableType(Type type)
        {
            if (type is null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            return type.GetTypeInfo().GetInterfaces()
                .Any(static t => t.GetTypeInfo().IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>));
        }

        /// <summary>
        /// Gets the argument type of the specified type's implementation of generic <see cref="IEnumerable{T}"/> interface.
        /// </summary>
        /// <param name="type">The type to get IEnumerable&lt;T&gt; argument type from.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="type"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">Type does not implement exactly one <see cref="IEnumerable{T}"/> generic interface implementation.</exception>
        public static Type GetEnumerableGenericTypeArgument(Type type)
        {
            if (type is null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            var enumerableGenericTypes = GetEnumerableGenericTypeArguments(type).ToArray();

            if (enumerableGenericTypes.Length != 1)
            {
                // This also fires when there is no implementation at all, but the called method
                // throws first in that case.
                throw new ArgumentException("Multiple implementations of IEnumerable<> interface found.", nameof(type));
            }

            return enumerableGenericTypes.Single();
        }

        /// <summary>
        /// Gets the argument type of the specified type's implementation of generic <see cref="IEnumerable{T}"/> interface.
        /// </summary>
        /// <param name="type">The type to get IEnumerable&lt;T&gt; argument type from.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="type"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">Type does not implement <see cref="IEnumerable{T}"/> generic interface.</exception>
        public static Type[] GetEnumerableGenericTypeArguments(Type type)
        {
            if (type is null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            var enumerableGenericTypes = type.GetTypeInfo().GetInterfaces()
                .Where(static t => t.GetTypeInfo().IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                .Select(static t => t.GetTypeInfo().GetGenericArguments()
                .Single())
                .ToArray();

            if (enumerableGenericTypes.Length == 0)
            {
                throw new ArgumentException($"Type '{type}' does not implement IEnumerable<> interface.", nameof(type));
            }

            return enumerableGenericTypes;
        }

        private static MemberInfo[] GetMembersWithAttribute(Type type, BindingFlags memberBindingAttr, Type attributeType, bool includeInheritedAttributes)
        {
            if (type is null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            return type.GetTypeInfo().GetMembers(memberBindingAttr)
                          .Where(member => MemberHasAttribute(member, attributeType, includeInheritedAttributes))
                          .ToArray();
        }

        private static bool MemberHasAttribute(MemberInfo memberInfo, Type attributeType, bool inherit)
        {
            // IsAssignableFrom also matches attributes derived from attributeType.
            return memberInfo.GetCustomAttributes(inherit)
                                 .Any(a => attributeType.IsAssignableFrom(a.GetType()));
        }
    }
}
