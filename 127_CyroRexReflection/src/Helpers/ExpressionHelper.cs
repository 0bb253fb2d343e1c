/*
 * Builds a member-access expression on the given instance expression, choosing Expression.Field or
 * Expression.Property by MemberType; any other member kind throws NotSupportedException.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace CyroRex.Reflection.Helpers;

internal static class ExpressionHelper
{
    public static Expression Member(Expression expression, MemberInfo member)
    {
        switch (member.MemberType)
        {
            case MemberTypes.Field:
                return Expression.Field(expression, (FieldInfo)member);

            case MemberTypes.Property:
                return Expression.Property(expression, (PropertyInfo)member);

            default:
                throw new NotSupportedException("Only property or field is allowed.");
        }
    }
}
