/*
 * Recognises the void Default node that Expression.Empty() makes, which marks a removed predicate.
 */
using System.Linq.Expressions;

namespace WellaLio.Storage.Indexing.Extensions
{
    internal static class ExpressionExtensions
    {
        public static bool IsEmpty(this Expression self) =>
            self.NodeType == ExpressionType.Default && self.Type == typeof(void);
    }
}
