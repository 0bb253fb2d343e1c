/*
 * Collects navigation-property includes; Include returns the builder so calls can chain.
 */
using System;
using System.Linq.Expressions;

namespace CyroRex.Solari.Domain.Repositories
{
    public interface IIncludeBuilder<TEntity> where TEntity : class
    {
        IIncludeBuilder<TEntity> Include<TProperty>(Expression<Func<TEntity, TProperty>> navigationPropertyPath);
    }
}
