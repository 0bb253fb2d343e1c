/*
 * Builds strongly typed getter and setter delegates for properties, indexers and fields so that
 * the wrappers can read and write members without per-call reflection. Property getters on value
 * types go through a compiled expression tree. Every other property accessor, indexers included,
 * binds its get or set method directly with CreateDelegate. Field delegates are handed to
 * FieldInfoHelper, which emits IL.
 */
using CyroRex.Reflection.Extensions;
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace CyroRex.Reflection.Helpers;

internal class DelegateHelper
{
    /// <summary>
    /// Compiles obj =&gt; (returnType)obj.member as a lambda whose parameter is typed on the
    /// member's declaring type.
    /// </summary>
    private static Func<TObject, TValue> CreateGetLambdaDelegate<TObject, TValue>(MemberInfo memberInfo)
    {
        if (memberInfo is null)
        {
            throw new ArgumentNullException(nameof(memberInfo));
        }

        var declaringType = memberInfo.DeclaringType;
        var returnType = memberInfo.GetUnderlyingType();

        var instance = Expression.Parameter(declaringType, "obj");
        var memberExpression = Expression.MakeMemberAccess(instance, memberInfo);
        var returnExpression = Expression.Convert(memberExpression, returnType);

        // The Func type is closed over the declaring and underlying types, so the final cast
        // succeeds only when those fit TObject and TValue.
        return (Func<TObject, TValue>)Expression.Lambda(typeof(Func<,>).MakeGenericType(declaringType, returnType), returnExpression, instance).Compile();
    }

    public static Func<TObject, TValue> CreateGetDelegate<TObject, TValue>(PropertyInfo propertyInfo, bool nonPublic)
    {
        if (propertyInfo is null)
        {
            throw new ArgumentNullException(nameof(propertyInfo));
        }

        var typeInfo = propertyInfo.DeclaringType.GetTypeInfo();

        // A struct's instance getter takes its target by reference, so it cannot bind to
        // Func<TObject, TValue> directly; reading the property off a by-value lambda parameter
        // avoids that.
        if (typeInfo.IsValueType is true)
        {
            return CreateGetLambdaDelegate<TObject, TValue>(propertyInfo);
        }

        // nonPublic lets private or internal getters be bound; the delegate is open-instance, so
        // its first argument is the target object.
        var getter = propertyInfo.GetGetMethod(nonPublic);
        var instanceGetter = getter.CreateDelegate(typeof(Func<TObject, TValue>));

        return (Func<TObject, TValue>)instanceGetter;
    }

    /// <summary>
    /// Binds the set method as an open-instance Action whose arguments are the target and then the
    /// new value.
    /// </summary>
    public static Action<T, U> CreateSetDelegate<T, U>(PropertyInfo propertyInfo, bool nonPublic)
    {
        var setter = propertyInfo.GetSetMethod(nonPublic);
        var instanceSetter = setter.CreateDelegate(typeof(Action<T, U>));

        return (Action<T, U>)instanceSetter;
    }

    /// <summary>
    /// Indexer getter: the get method's parameters after the target are (index), so the index
    /// travels as the second delegate argument.
    /// </summary>
    public static Func<TObject, TIndex, TValue> CreateGetDelegate<TObject, TIndex, TValue>(PropertyInfo propertyInfo, bool nonPublic)
    {
        var getter = propertyInfo.GetGetMethod(nonPublic);
        var instanceGetter = getter.CreateDelegate(typeof(Func<TObject, TIndex, TValue>));

        return (Func<TObject, TIndex, TValue>)instanceGetter;
    }

    /// <summary>
    /// Indexer setter: after the target, the set method takes (index, value), which matches
    /// Action&lt;TObject, TIndex, TValue&gt;.
    /// </summary>
    public static Action<TObject, TIndex, TValue> CreateSetDelegate<TObject, TIndex, TValue>(PropertyInfo propertyInfo, bool nonPublic)
    {
        var setter = propertyInfo.GetSetMethod(nonPublic);
        var instanceSetter = setter.CreateDelegate(typeof(Action<TObject, TIndex, TValue>));

        return (Action<TObject, TIndex, TValue>)instanceSetter;
    }

    /// <summary>
    /// Field delegates are built from emitted IL whether or not the declaring type is a value type.
    /// </summary>
    public static Func<T, U> CreateGetDelegate<T, U>(FieldInfo fieldInfo)
    {
        return FieldInfoHelper.CreateGetter<T, U>(fieldInfo);
    }

    public static Action<T, U> CreateSetDelegate<T, U>(FieldInfo fieldInfo)
    {
        return FieldInfoHelper.CreateSetter<T, U>(fieldInfo);
    }
}
