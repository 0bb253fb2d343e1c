using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace WellaLio.API.Helpers;

public static class MemberPath
{
	// It must be `object` as `Func<Foo, object>` can be built implicitly to support both cases - return value and return value cast to object in one expression.
	public static IReadOnlyList<MemberInfo> Get<TSource>(Expression<Func<TSource, object>> expression)
	{
		if (expression is null) throw new ArgumentNullException(nameof(expression));
		MemberVisitor memberVisitor = new();
		_ = memberVisitor.Visit(expression.Body);
		// The visitor meets the outermost member first, so reversing gives root-to-leaf order: x
		// => x.A.B yields [A, B].
		memberVisitor.Path.Reverse();
		return memberVisitor.Path;
	}

	public static IReadOnlyList<MemberInfo> Get<TSource, TResult>(Expression<Func<TSource, TResult>> expression)
	{
		if (expression is null) throw new ArgumentNullException(nameof(expression));
		MemberVisitor memberVisitor = new();
		_ = memberVisitor.Visit(expression.Body);
		memberVisitor.Path.Reverse();
		return memberVisitor.Path;
	}

	private sealed class MemberVisitor : ExpressionVisitor
	{
		internal readonly List<MemberInfo> Path = new();

		protected override Expression VisitMember(MemberExpression node)
		{
			// Method calls or indexers in the chain are rejected.
			if (node.Member is not (PropertyInfo or FieldInfo))
			{
				throw new ArgumentException("The path can only contain items of property or field type.", nameof(node));
			}
			Path.Add(node.Member);
			return base.VisitMember(node);
		}
	}
}
