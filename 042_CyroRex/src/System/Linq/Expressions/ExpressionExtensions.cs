using System.Collections.Concurrent;
using System.Reflection;
using CommunityToolkit.Diagnostics;

namespace System.Linq.Expressions;

public static class ExpressionExtensions
{
    /// <summary>
    /// Returns member info for lambda expression passed as a property expression.
    /// Example: <c>instance.GetMemberInfo(o => o.PropertyName)</c>
    /// </summary>
    /// <typeparam name="TSource">Owner type</typeparam>
    /// <typeparam name="TProperty">Property type</typeparam>
    /// <param name="memberExpression">Member expression</param>
    /// <returns></returns>
    /// <exception cref="ArgumentException">
    /// Expression does not contain property/field
    /// or expression is a method call.
    /// </exception>
    public static MemberInfo GetMemberInfo<TSource, TProperty>(this Expression<Func<TSource, TProperty>> memberExpression)
    {
        Guard.IsNotNull(memberExpression);
        // Only a direct member access is accepted. A method call, a constant, or a converted body
        // such as one boxed to object all fail this check.
        if (memberExpression.Body is not MemberExpression expression)
            throw new ArgumentException($"Expression '{memberExpression}' refers to a method, not a property.");
        var member = expression.Member;
        if (member is not (PropertyInfo or FieldInfo))
            throw new ArgumentException($"Expression '{memberExpression}' refers to a field, not a property.");

        var type = typeof(TSource);
        // The member must come from TSource or one of its base types. ReflectedType can be null,
        // and in that case the check is skipped.
        if (expression.Member.ReflectedType is { } reflectedType
            && type != reflectedType
            && type.IsSubclassOf(reflectedType) is false)
        {
            throw new ArgumentException($"Expression '{memberExpression}' refers to a property/field that is not from type {type}.");
        }

        return expression.Member;
    }
}
