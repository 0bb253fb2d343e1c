using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace WellaLio.Infrastructure.Storage.Data
{
    /// <summary>
    /// Describes query options for the specific model type.
    /// </summary>
    /// <typeparam name="TModel">Entry model type.</typeparam>
    internal abstract class Query<TModel>
    {
        /// <summary>
        /// The conditions are kept in the order they were added, and each repository applies them
        /// all as chained Where calls, so they combine with AND.
        /// </summary>
        private readonly IList<Expression<Func<TModel, bool>>> expressions;

        public Query()
        {
            expressions = new List<Expression<Func<TModel, bool>>>();
        }

        /// <summary>
        /// Gets expressions set for conditional row selection.
        /// </summary>
        public IEnumerable<Expression<Func<TModel, bool>>> Expressions => expressions;

        protected void AddExpression(Expression<Func<TModel, bool>> expression)
        {
            expressions.Add(expression);
        }
    }
}
