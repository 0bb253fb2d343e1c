using WellaLio.Storage.Indexing.Extensions;
using System.Linq.Expressions;

namespace WellaLio.Storage.Indexing.Services.Internal
{
    internal partial class CustomExpressionVisitor
    {
        /// <summary>
        /// A term is removable when it has already been removed, i.e. it is Expression.Empty().
        /// </summary>
        private static bool CanRemove(Expression node) => node != null && node.IsEmpty();
    }
}
