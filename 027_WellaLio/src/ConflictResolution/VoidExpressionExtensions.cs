/*
 * Reports whether an expression is a default-of-void node, the kind that Expression.Empty()
 * produces.
 */
#nullable enable
using System.Linq.Expressions;

namespace ConflictResolution
{
    internal static class VoidExpressionExtensions
    {
        public static bool IsVoid(this Expression expression)
        {
            return expression.NodeType == ExpressionType.Default && expression.Type == typeof(void);
        }
    }
}
