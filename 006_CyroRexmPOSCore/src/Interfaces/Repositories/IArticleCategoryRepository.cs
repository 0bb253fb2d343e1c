/*
 * Repository contract for ArticleCategory records, which it addresses by label, extending
 * IQueryableRepository. All of its calls run asynchronously with cancellation: listing, counting,
 * lookup, existence checks, create, update-or-create and delete. GetAll and Count each come in two
 * forms, an unfiltered one and one that takes an ArticleCategoryQuery or filter.
 */
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IArticleCategoryRepository : IQueryableRepository<ArticleCategory>
    {
        Task<ArticleCategory[]> GetAll(CancellationToken cancellationToken);
        Task<IQueryResult<ArticleCategory>> GetAll(ArticleCategoryQuery query, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(ArticleCategoryQueryFilter filter, CancellationToken cancellationToken);
        Task<ArticleCategory> GetByLabel(string label, CancellationToken cancellationToken);
        Task<bool> ExistsByLabel(string label, CancellationToken cancellationToken);
        Task<ArticleCategory> Create(ArticleCategory articleCategory, CancellationToken cancellationToken);
        Task<ArticleCategory> UpdateOrCreate(ArticleCategory articleCategory, CancellationToken cancellationToken);
        Task<ArticleCategory> DeleteByLabel(string label, CancellationToken cancellationToken);
    }
}
