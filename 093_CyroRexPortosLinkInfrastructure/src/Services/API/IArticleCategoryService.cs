/*
 * Asynchronous, cancellable source of article categories; GetAll returns the categories matching a
 * query as an array.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Infrastructure.Services.API
{
    public interface IArticleCategoryService
    {
        Task<ArticleCategory[]> GetAll(ArticleCategoryQuery query, CancellationToken cancellationToken);
    }
}
