/*
 * Compares remote stock items with local PLUs and pushes the pending differences to the server
 * through the PLU and article category API clients. The constructor builds one PluDelta per remote
 * item, matched to a local PLU by code. Synchronize walks the pending deltas in order. For each
 * one it first makes sure the item's article category exists, then calls the delta's own
 * Synchronize, and it stops at the first failure. The localArticleCategories list is shared by all
 * items and grows as categories are created, so a label missing for several items is created on
 * the server only once.
 */
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.ApiClient.Exceptions;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Converters;
using CyroRex.KrosOmegaClient.Models;
using CyroRex.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Link.Infrastructure.Services;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Models
{
    public class PlusDelta
    {
        /// <summary>
        /// Built once in the constructor, one entry per remote stock item, in the order of
        /// remotePlus.
        /// </summary>
        private readonly PluDelta[] items;
        /// <summary>
        /// Copied into a mutable list so EnsureArticleCategoryExists can append the categories it
        /// creates on the server.
        /// </summary>
        private readonly IList<ArticleCategory> localArticleCategories;

        public PlusDelta(Plu[] localPlus, StockItem[] remotePlus, ArticleCategory[] localArticleCategories, string localStockName, string currencyLabel, VATCategoryConverter vatCategoryConverter)
        {
            if (localPlus == null)
                throw new ArgumentNullException(nameof(localPlus));
            if (remotePlus == null)
                throw new ArgumentNullException(nameof(remotePlus));
            if (localArticleCategories == null)
                throw new ArgumentNullException(nameof(localArticleCategories));
            if (localStockName.IsNullOrEmpty())
                throw new ArgumentNullException(nameof(localStockName));
            if (vatCategoryConverter == null)
                throw new ArgumentNullException(nameof(vatCategoryConverter));

            this.localArticleCategories = localArticleCategories.ToList();

            var items = new List<PluDelta>();
            foreach (var remotePlu in remotePlus)
            {
                var remotePluId = remotePlu.Id;
                // SingleOrDefault throws if two local PLUs share the code and gives null when none
                // matches; that null is passed on to PluDelta. Local PLUs with no remote
                // counterpart get no delta.
                var localPlu = localPlus.SingleOrDefault(i => i.Code == remotePluId);

                var item = new PluDelta(remotePlu, localPlu, currencyLabel, localStockName, vatCategoryConverter);

                items.Add(item);
            }

            this.items = items.ToArray();
        }

        /// <summary>
        /// Counts deltas whose State is anything other than None.
        /// </summary>
        public long SynchronizationPendingCount => items.LongCount(i => i.State != PluDelta.PluDeltaState.None);
        public bool IsSynchronizationPending => items.Any(i => i.State != PluDelta.PluDeltaState.None);

        public async Task<long> Synchronize(PluApiClient pluApi, ArticleCategoryApiClient articleCategories, IProgress<ProgressValue> progress, CancellationToken cancellationToken)
        {
            // Snapshotted with ToArray so the total used as the progress denominator stays fixed
            // during the loop.
            var itemsToProcess = items.Where(i => i.IsSynchronizationPending).ToArray();
            long itemsToSynchronizeCount = itemsToProcess.Length;
            var itemsProcessed = 0;

            foreach (var item in itemsToProcess)
            {
                // Checked before each item, so items already sent stay synchronized when
                // cancellation stops the loop.
                cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    // Runs before the item's own Synchronize, so a category missing from the local
                    // list is created before the PLU is sent.
                    await EnsureArticleCategoryExists(item, articleCategories, cancellationToken);

                    await item.Synchronize(pluApi, cancellationToken);
                }
                catch (ApiResponseException ex)
                {
                    var error = ex.Response;
                    // Validation errors list each ModelState entry as 'value' (key), joined with
                    // ", ".
                    if (ex.Response.IsValidationError())
                    {
                        var validationErrors = error.ModelState.Select(err => $"'{err.Value}' ({err.Key})");
                        var errorMessage = $"Nastala validačná chyba pri synchronizácií tovaru ({item}). Validačné chyby: {string.Join(", ", validationErrors)}.";
                        throw new InvalidOperationException(errorMessage, ex);
                    }
                    else
                    {
                        var errorMessage = $"Nastala chyba pri synchronizácií tovaru ({item}): {error.Message}";
                        throw new InvalidOperationException(errorMessage, ex);
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException($"Nastala chyba pri synchronizácií tovaru ({item}):", ex);
                }

                // Reported only after an item succeeds. With 10 pending items, the third success
                // reports (3, 10).
                progress.Report(ProgressValue.Create(++itemsProcessed, itemsToSynchronizeCount));
            }

            // Reached only when every pending item succeeded, so this equals the number of items
            // synchronized.
            return itemsToSynchronizeCount;
        }

        private async Task EnsureArticleCategoryExists(PluDelta item, ArticleCategoryApiClient articleCategoriesApi, CancellationToken cancellationToken)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            if (articleCategoriesApi == null)
                throw new ArgumentNullException(nameof(articleCategoriesApi));

            var articleCategoryLabel = item.LocalPlu.ArticleCategoryLabel;

            // Only Creation and Update deltas can create a category. The label comparison is exact
            // string equality.
            if (item.State is PluDelta.PluDeltaState.Creation or PluDelta.PluDeltaState.Update)
            {
                if (!localArticleCategories.Any(i => i.Label == articleCategoryLabel))
                {
                    // OK - the article category doesn't exist, so create it on the server asynchroniously

                    var articleCategoryToAdd = new ArticleCategory()
                    {
                        Label = articleCategoryLabel,
                        Description = articleCategoryLabel,
                    };

                    var dto = ArticleCategoryDto.Create(articleCategoryToAdd);
                    await articleCategoriesApi.Create(dto, cancellationToken);

                    // Added locally only after the server call returns, so a failed create is
                    // attempted again for the next item with that label.
                    localArticleCategories.Add(articleCategoryToAdd);
                }
            }
        }
    }
}
