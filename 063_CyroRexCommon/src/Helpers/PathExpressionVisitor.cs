/*
 * Turns a member-access lambda such as x => x.Address.City into the dotted path "Address.City".
 * Each GetPath call makes a fresh visitor, visits the lambda body, and joins the recorded names in
 * reverse order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CyroRex.Common.Helpers
{
	public class PathExpressionVisitor : ExpressionVisitor
	{
		#region Fields

		private readonly List<string> _path = new List<string>();

		#endregion Fields

		#region Static Methods

		public static string GetPath<TSource, TMember>(Expression<Func<TSource, TMember>> expression)
		{
			PathExpressionVisitor visitor = new PathExpressionVisitor { };

			visitor.Visit(expression.Body);

			string[] names = visitor._path.Reverse<string>().ToArray();

			return String.Join(".", names);
		}

		public static string GetPath<TSource>(Expression<Func<TSource>> expression)
		{
			PathExpressionVisitor visitor = new PathExpressionVisitor { };

			visitor.Visit(expression.Body);

			string[] names = visitor._path.Reverse<string>().ToArray();

			return String.Join(".", names);
		}

		#endregion Static Methods

		#region Instance Methods

		protected override Expression VisitMember(MemberExpression node)
		{
			// The outermost member is reached first and base.VisitMember then descends to the
			// inner ones, so x.Address.City records City and then Address, which GetPath reverses.
			_path.Add(node.Member.Name);

			return base.VisitMember(node);
		}

		#endregion Instance Methods

	}
}
