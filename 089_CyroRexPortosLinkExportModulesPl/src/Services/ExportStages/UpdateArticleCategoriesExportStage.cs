/*
 * Brings the server's article categories in line with those in the stock context. Execute first
 * pulls every category from the server and pairs each context category with the server one of the
 * same label, giving one delta per context category. It then applies the deltas one at a time. A
 * validation or API failure on one delta becomes a Warning and the loop moves on. Only
 * cancellation stops the run. Progress is reported after every delta, including failed ones.
 */
using CyroRex.Validation.Extensions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.ApiClient.Exceptions;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Models;
using CyroRex.Portos.Link.Infrastructure.Extensions;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Services.ExportStages
{
    /// <summary>
    /// Export stage that creates or updates article categories on the server from the context's
    /// category list.
    /// </summary>
    public class UpdateArticleCategoriesExportStage : IExportStage
    {
        /// <summary>
        /// Taken from the shared PortosClient; used for both reading the server's categories and
        /// writing changes.
        /// </summary>
        private readonly ArticleCategoryApiClient articleCategoryService;

        public UpdateArticleCategoriesExportStage(PortosClient apiClient)
        {
            articleCategoryService = apiClient.ArticleCategories;
        }

        /// <summary>
        /// Returns one warning per failed delta; an empty Warnings means every delta applied or
        /// needed nothing.
        /// </summary>
        public async Task<Warnings> Execute(IStockContext context, IProgress<ProgressValue> progress, CancellationToken cancellationToken)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }

            var warnings = new Warnings();
            // Deltas are built before the loop, so the server's category list is read once per
            // run, not once per item.
            var deltas = await GetDeltas(context, cancellationToken);
            var deltasCount = deltas.Length;
            
            // With 4 deltas, progress goes 1/4, 2/4, 3/4, 4/4; with none, no progress is reported
            // and the result is empty.
            for (int i = 0; i < deltasCount; i++)
            {
                var delta = deltas[i];
                string errorMessage = null;

                try
                {
                    // Checked inside the try so it reaches the rethrowing catch below rather than
                    // being turned into a warning.
                    cancellationToken.ThrowIfCancellationRequested();
                
                    var validationResult = await delta.Apply(articleCategoryService, cancellationToken);
                    
                    if (!validationResult.IsValid)
                    {
                        // Only the first validation error is put in the message; any others are
                        // dropped.
                        var error = validationResult.Errors.First();
                        errorMessage = $"{(delta.State == DeltaState.Update ? "Aktualizácia" : "Vytvorenie")} tovarovej skupiny s označením '{delta.Model.Label}' zlyhalo pre validačnú chybu: {error.Message} ({error.MemberName})";
                    }
                }
                catch (OperationCanceledException)
                {
                    // Rethrown so cancellation aborts the whole stage instead of being recorded as
                    // a per-item warning like the general catch below does.
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other failure, such as a non-validation API error thrown from Apply, is
                    // caught here so the remaining deltas still run.
                    errorMessage = $"{(delta.State == DeltaState.Update ? "Aktualizácia" : "Vytvorenie")} tovarovej skupiny s označením '{delta.Model.Label}' zlyhalo pre chybu: {ex.Message}";
                }

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // The warning carries the delta's index i, which follows the order of the
                    // context's category list.
                    var warning = new Warning(errorMessage, i, "Vytváranie tovarových skupín");
                    warnings.Add(warning);
                }

                progress.Report(ProgressValue.Create(i + 1, deltasCount));
            }

            return warnings;
        }

        /// <summary>
        /// Builds one delta per context category by matching labels against a fresh read of the
        /// server's categories.
        /// </summary>
        private async Task<ArticleCategoryDelta[]> GetDeltas(IStockContext context, CancellationToken cancellationToken)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // Server DTOs are converted to the same model type as the context categories so the
            // two can be compared.
            var remoteArticleCategories = (await articleCategoryService.GetAll(cancellationToken)).Items.Select(i => i.ToModel()).ToArray();
            var localArticleCategories = context.ArticleCategories;

            var articleCategoryDeltas = new System.Collections.Generic.List<ArticleCategoryDelta>();
            foreach (var localArticleCategory in localArticleCategories)
            {
                var remoteArticleCategoryLabel = localArticleCategory.Label;

                // Exact string match on Label; when no server category matches, null is passed on,
                // and if several share a label the first one wins.
                var remoteArticleCategory = remoteArticleCategories
                    .FirstOrDefault(i => i.Label == remoteArticleCategoryLabel);

                // The matched server category goes in the first constructor slot and the context
                // category in the second.
                var delta = new ArticleCategoryDelta(remoteArticleCategory, localArticleCategory);
                articleCategoryDeltas.Add(delta);
            }

            return articleCategoryDeltas.ToArray();
        }

        /// <summary>
        /// Delta over ArticleCategory that decides whether an update is needed and pushes the
        /// result through the API client.
        /// </summary>
        private class ArticleCategoryDelta : Delta<ArticleCategory>
        {
            public ArticleCategoryDelta(ArticleCategory local, ArticleCategory remote) 
                : base(local, remote)
            {
            }

            /// <summary>
            /// Both instances must be non-null and share a label; otherwise it throws rather than
            /// returning a result.
            /// </summary>
            protected override ArticleCategory GetInstanceToUpdateOrDefault(ArticleCategory originalInstance, ArticleCategory newInstance)
            {
                if (originalInstance == null)
                {
                    throw new ArgumentNullException(nameof(originalInstance));
                }
                if (newInstance == null)
                {
                    throw new ArgumentNullException(nameof(newInstance));
                }

                if (originalInstance.Label != newInstance.Label)
                {
                    throw new InvalidOperationException("Cannot determine update requirement based on article categories with different labels");
                }

                // An update is needed when Color, CourseNumber or Description differ; then a deep
                // clone of newInstance is returned, otherwise null. Label is not compared because
                // it is the matching key.
                return (originalInstance.Color != newInstance.Color || 
                    originalInstance.CourseNumber != newInstance.CourseNumber || 
                    originalInstance.Description != newInstance.Description) ? newInstance.DeepClone() : (ArticleCategory)null;
            }
            
            /// <summary>
            /// Returns a failed ValidationResult without calling the API when local validation
            /// fails. Server-side validation errors are also returned as a result. Any other
            /// exception propagates to the caller.
            /// </summary>
            public async Task<Validation.ValidationResult> Apply(ArticleCategoryApiClient api, CancellationToken cancellationToken)
            {
                try
                {
                    switch (State)
                    {
                        case DeltaState.Update:
                            {
                                // Validated locally first so an invalid model never reaches the
                                // server.
                                var validationResult = instanceToUpdate.Validate();
                                if (!validationResult.IsValid)
                                {
                                    return validationResult;
                                }

                                var dto = ArticleCategoryDto.Create(instanceToUpdate);
                                // The DTO's label is used as the key of the record to update.
                                await api.Update(dto.Label, dto, cancellationToken);
                                break;
                            }
                        case DeltaState.Creation:
                            {
                                var validationResult = newInstance.Validate();
                                if (!validationResult.IsValid)
                                {
                                    return validationResult;
                                }

                                var dto = ArticleCategoryDto.Create(newInstance);
                                await api.Create(dto, cancellationToken);
                                break;
                            }
                        case DeltaState.Deletion:
                            {
                                // Deletion is keyed by the label of originalInstance.
                                await api.Delete(originalInstance.Label, cancellationToken);
                                break;
                            }
                    }
                }
                catch (ApiResponseException ex) when (ex.Response.IsValidationError())
                {
                    // Server validation failures are mapped to the same result type as local
                    // validation, so Execute formats both alike.
                    return ex.Response.ModelState.ToValidationResult();
                }

                return Validation.ValidationResult.Success;
            }

            /// <summary>
            /// Used for diagnostics: the delta state plus the category label.
            /// </summary>
            public override string ToString()
            {
                return $"[{State}] Code: '{Model.Label}'";
            }
        }
    }
}
