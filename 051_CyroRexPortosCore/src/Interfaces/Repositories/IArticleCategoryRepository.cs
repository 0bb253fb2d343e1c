/*
 * Article category storage contract built on IQueryableRepository, where categories are addressed
 * by label rather than by an id.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Data.Querying;


namespace CyroRex.Portos.Core.Interfaces.Repositories
{
  public interface IArticleCategoryRepository : IQueryableRepository<ArticleCategory>
  {
    Task<ArticleCategory[]> GetAll(CancellationToken cancellationToken);
    /// <summary>
    /// The query overload returns an IQueryResult wrapper, while the token-only overload returns
    /// every category as an array.
    /// </summary>
    Task<IQueryResult<ArticleCategory>> GetAll(
      ArticleCategoryQuery query,
      CancellationToken cancellationToken);
    Task<long> Count(CancellationToken cancellationToken);
    /// <summary>
    /// This Count takes the narrower ArticleCategoryQueryFilter rather than a full
    /// ArticleCategoryQuery.
    /// </summary>
    Task<long> Count(ArticleCategoryQueryFilter filter, CancellationToken cancellationToken);

    Task<ArticleCategory> GetByLabel(string label, CancellationToken cancellationToken);
    Task<bool> ExistsByLabel(string label, CancellationToken cancellationToken);

    Task<ArticleCategory> Create(ArticleCategory articleCategory, CancellationToken cancellationToken);
    Task<ArticleCategory> UpdateOrCreate(ArticleCategory articleCategory, CancellationToken cancellationToken);

    /// <summary>
    /// Deletion is keyed by label and returns an ArticleCategory rather than a bool.
    /// </summary>
    Task<ArticleCategory> DeleteByLabel(string label, CancellationToken cancellationToken);
  }
}
