/*
 * Plugs a custom SQL generator into EF Core's SQLite provider. The factory hands out generators
 * that pass each SELECT's WHERE predicate through CustomExpressionVisitor before writing it. Parts
 * for which CanRemove holds are dropped, and when the whole predicate goes, the query is written
 * with no WHERE clause.
 */
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Sqlite.Query.Internal;
using WellaLio.Storage.Indexing.Extensions;
using System.Linq;
using System.Linq.Expressions;

namespace WellaLio.Storage.Indexing.Services.Internal
{
    internal class CustomSqliteQuerySqlGeneratorFactory :
        SqliteQuerySqlGeneratorFactory
    {
        /// <summary>
        /// Kept so that Create can build each new generator with the same dependencies.
        /// </summary>
        private readonly QuerySqlGeneratorDependencies _dependencies;

        public CustomSqliteQuerySqlGeneratorFactory(QuerySqlGeneratorDependencies dependencies) : base(dependencies)
        {
            _dependencies = dependencies;
        }

        public override QuerySqlGenerator Create()
        {
            return new CustomSqliteQuerySqlGenerator(_dependencies);
        }
    }

    internal class CustomSqliteQuerySqlGenerator : SqliteQuerySqlGenerator
    {
        /// <summary>
        /// One visitor per generator, reused for every SELECT it writes.
        /// </summary>
        private readonly CustomExpressionVisitor expressionVisitor;

        public CustomSqliteQuerySqlGenerator(QuerySqlGeneratorDependencies dependencies) : base(dependencies)
        {
            expressionVisitor = new CustomExpressionVisitor();
        }

        protected override Expression VisitSelect(Microsoft.EntityFrameworkCore.Query.SqlExpressions.SelectExpression selectExpression)
        {
            var originalPredicate = selectExpression.Predicate;
            var newPredicate = expressionVisitor.Visit(originalPredicate);

            // An empty expression from the visitor means the whole predicate was removed; null
            // tells Update there is no predicate.
            if (newPredicate != null && newPredicate.IsEmpty())
            {
                newPredicate = null;
            }

            // The SELECT is rebuilt only when the predicate changed and the new one is a
            // SqlExpression or nothing; every other part is passed through unchanged.
            if (!ReferenceEquals(newPredicate, originalPredicate) && (newPredicate is null || newPredicate is Microsoft.EntityFrameworkCore.Query.SqlExpressions.SqlExpression))
            {
                var projections = selectExpression.Projection.ToList();
                var tables = selectExpression.Tables.ToList();
                var groupBys = selectExpression.GroupBy.ToList();
                var orderings = selectExpression.Orderings.ToList();
                selectExpression = selectExpression.Update(tables, (Microsoft.EntityFrameworkCore.Query.SqlExpressions.SqlExpression)newPredicate, groupBys, selectExpression.Having, projections, orderings, selectExpression.Offset, selectExpression.Limit);
            }

            return base.VisitSelect(selectExpression);
        }
    }

    internal partial class CustomExpressionVisitor : ExpressionVisitor
    {
        protected override Expression VisitExtension(Expression node)
        {
            // A binary node with a removable side is replaced by its other side, whatever the
            // operator: A AND B with A removable becomes B.
            if (node is Microsoft.EntityFrameworkCore.Query.SqlExpressions.SqlBinaryExpression binaryExpression)
            {
                if (CanRemove(binaryExpression.Left))
                {
                    return Visit(binaryExpression.Right);
                }
                else if (CanRemove(binaryExpression.Right))
                {
                    return Visit(binaryExpression.Left);
                }
            }
            else if (CanRemove(node))
            {
                // A removable node outside a binary node becomes the empty marker, which
                // VisitSelect turns into no predicate.
                return Expression.Empty();
            }

            // Other nodes take the default path, which visits their children, so removable parts
            // nested deeper are still found.
            return base.VisitExtension(node);
        }
    }
}
