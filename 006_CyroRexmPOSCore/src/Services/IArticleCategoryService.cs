/*
 * Declares per-user operations on article categories: listing as a query or an array, paged
 * querying, counting, and lookup, creation, upsert and deletion keyed by label. Every method takes
 * the acting PortosPrincipal first, so each call is made on behalf of a given user. Every member
 * except the first listing is asynchronous and cancellable.
 */
namespace CyroRex.mPOS.Core.Services
{
    using CyroRex.Data;
    using JetBrains.Annotations;
    using CyroRex.Data.Querying;
    using CyroRex.Validation;
    using CyroRex.mPOS.Core.Interfaces.Repositories.Queries;
    using CyroRex.mPOS.Core.Models;
    using CyroRex.mPOS.Core.Models.Queries;
    using CyroRex.mPOS.Core.Models.Security;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IArticleCategoryService
    {
        /// <summary>
        /// The only synchronous member returns an IQueryable, so LINQ the caller adds runs only
        /// when the result is enumerated, and it takes no cancellation token.
        /// </summary>
        IQueryable<ArticleCategory> GetAll(
            [NotNull] PortosPrincipal user);

        Task<ArticleCategory[]> GetAll(
            [NotNull] PortosPrincipal user, 
            CancellationToken cancellationToken);

        Task<IQueryResult<ArticleCategory>> GetAll(
            [NotNull] PortosPrincipal user, 
            [NotNull] ArticleCategoryQuery query, 
            CancellationToken cancellationToken);

        Task<long> Count(
            [NotNull] PortosPrincipal user, 
            CancellationToken cancellationToken);

        Task<long> Count(
            [NotNull] PortosPrincipal user,
            [NotNull] ArticleCategoryQueryFilter filter,
            CancellationToken cancellationToken);

        /// <summary>
        /// NotNull is a JetBrains analysis annotation; it flags null arguments during static
        /// analysis but adds no runtime check.
        /// </summary>
        Task<ArticleCategory> GetByLabel(
            [NotNull] PortosPrincipal user,
            [NotNull] string label,
            CancellationToken cancellationToken);

        Task<ArticleCategory> Create(
            [NotNull] PortosPrincipal user, 
            [NotNull]ArticleCategory articleCategory, 
            CancellationToken cancellationToken);

        Task<ArticleCategory> UpdateOrCreate(
            [NotNull] PortosPrincipal user, 
            [NotNull]ArticleCategory articleCategory, 
            CancellationToken cancellationToken);

        Task<ArticleCategory> DeleteByLabel(
            [NotNull] PortosPrincipal user, 
            [NotNull] string label, 
            CancellationToken cancellationToken);
    }
}
