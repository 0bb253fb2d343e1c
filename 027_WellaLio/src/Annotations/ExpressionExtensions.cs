/*
 * Joins two predicates into one lambda whose body is the short-circuit AND of both. Each body is
 * rewritten by a nested visitor that swaps that lambda's own parameter for one shared new
 * parameter, so the result has a single parameter.
 */
using System;
using System.Linq.Expressions;

using System.Diagnostics.CodeAnalysis;
using Messages;

namespace Annotations
{
	/// <summary>
	/// Defines an extension methods for <see cref="Expression"/> class.
	/// </summary>
	internal static class ExpressionExtensions
	{
		#region Public Methods
		
		public static Expression<Func<T, bool>> AndAlso<T>(this Expression<Func<T, bool>> @this, Expression<Func<T, bool>> expr) {
			if (@this == null) {
				throw new ArgumentNullException(Strings.Z());
			}
			if (expr == null) {
				throw new ArgumentNullException(Strings.z());
			}
			// One new parameter is shared because each input lambda binds its own; keeping either
			// original would leave the other body referring to an unbound parameter.
			var newParameter = Expression.Parameter(typeof(T));
			var newExpressionBody = new ParameterReplacer(@this.Parameters[0], newParameter).Visit(@this.Body);
			var newRightBody = new ParameterReplacer(expr.Parameters[0], newParameter).Visit(expr.Body);
			return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(newExpressionBody, newRightBody), newParameter);
		}
		
		#endregion
		
		#region Nested Types

		private class ParameterReplacer : ExpressionVisitor {
			private readonly Expression oldValue;
			private readonly Expression newValue;

			public ParameterReplacer(Expression oldValue, Expression newValue) {
				this.oldValue = oldValue;
				this.newValue = newValue;
			}

			public override Expression? Visit(Expression? node) {
				// The match is by reference, so only the exact parameter instance is replaced;
				// other parameters of the same type or name are kept.
				if (node == oldValue) {
					return newValue;
				}
				return base.Visit(node);
			}
		}

		#endregion
	}
	
}
