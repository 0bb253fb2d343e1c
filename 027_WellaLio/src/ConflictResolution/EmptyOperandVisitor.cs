/*
 * Rewrites SQL expression trees by dropping operands that A accepts. A binary expression with one
 * accepted side is replaced by its visited other side, and any other accepted extension node
 * becomes an empty expression.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;

namespace ConflictResolution
{
	internal partial class EmptyOperandVisitor : ExpressionVisitor
	{
		protected override Expression VisitExtension(Expression node)
		{
			SqlBinaryExpression sqlBinaryExpression = node as SqlBinaryExpression;
			if (sqlBinaryExpression != null)
			{
				// The left operand is tested first, so when A accepts both operands the right one
				// is kept.
				if (this.A(sqlBinaryExpression.Left))
				{
					return this.Visit(sqlBinaryExpression.Right);
				}
				if (this.A(sqlBinaryExpression.Right))
				{
					return this.Visit(sqlBinaryExpression.Left);
				}
			}
			else if (this.A(node))
			{
				return Expression.Empty();
			}
			return base.VisitExtension(node);
		}
	}
}
