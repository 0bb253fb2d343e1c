/*
 * Asynchronous contract for reading, saving and deleting article categories. Deletion is keyed by
 * the category label and returns an ArticleCategory.
 */
using CyroRex.Portos.Core.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IArticleCategoryManager
    {
        Task<IReadOnlyList<ArticleCategory>> GetAllAsync(CancellationToken cancellationToken);

        Task<ArticleCategory> CreateOrUpdateAsync(ArticleCategory articleCategory, CancellationToken cancellationToken);

        Task<ArticleCategory> DeleteByLabelAsync(string label, CancellationToken cancellationToken);
    }
}
