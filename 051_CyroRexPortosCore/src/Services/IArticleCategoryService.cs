/*
 * Defines article category storage in which every call acts on behalf of a PortosPrincipal and
 * each category is addressed by its label string. Reads come as a composable IQueryable, a loaded
 * array, or an IQueryResult shaped by an ArticleCategoryQuery; counts return long, with or without
 * a filter. Writes create, upsert or delete by label, and each hands back an ArticleCategory.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Services
{
    public interface IArticleCategoryService
    {
        IQueryable<ArticleCategory> GetAll(PortosPrincipal user);
        
        Task<ArticleCategory[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        
        Task<IQueryResult<ArticleCategory>> GetAll(PortosPrincipal user, ArticleCategoryQuery query, CancellationToken cancellationToken);
        
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        
        Task<long> Count(PortosPrincipal user, ArticleCategoryQueryFilter filter, CancellationToken cancellationToken);
        
        Task<ArticleCategory> GetByLabel(PortosPrincipal user, String label, CancellationToken cancellationToken);

        Task<ArticleCategory> Create(PortosPrincipal user, ArticleCategory articleCategory, CancellationToken cancellationToken);
        
        Task<ArticleCategory> UpdateOrCreate(PortosPrincipal user, ArticleCategory articleCategory, CancellationToken cancellationToken);
        
        Task<ArticleCategory> DeleteByLabel(PortosPrincipal user, String label, CancellationToken cancellationToken);
    }
}
