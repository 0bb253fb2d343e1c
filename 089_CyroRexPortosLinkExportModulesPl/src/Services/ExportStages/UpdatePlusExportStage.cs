/*
 * Synchronises PLUs from the stock context to the server through the PLU API client, making two
 * passes over one list of deltas. GetDeltas loads every server PLU, pairs each context PLU with
 * the server PLU of the same stock name and code (or null), and wraps each pair in a PluDelta.
 * Execute then runs every delta once for each PluDeltaExecutionStep, in enum order. The first pass
 * writes each PLU with its receipt emptied, and the second sends only receipts that have items. A
 * failure in a single delta becomes a Warning and the export goes on, while a cancellation
 * detected before a delta ends it.
 */
using CyroRex.Validation.Extensions;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Models;
using CyroRex.Portos.Link.Infrastructure.Extensions;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.ApiClient.Exceptions;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.Validation;
using CyroRex.Math;
using CyroRex.Collections.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Data.DomainModel;
using CyroRex.mPOS.Core.Comparers;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Services.ExportStages
{
    public class UpdatePlusExportStage : IExportStage
    {
        private readonly PluApiClient pluService;

        public UpdatePlusExportStage(PortosClient apiClient)
        {
            pluService = apiClient.Plus;
        }

        /// <summary>
        /// The outer loop runs once per step and the inner loop covers all deltas, so every delta
        /// finishes the empty-receipt step before any delta starts the receipt step. A warning
        /// records the delta's index within its pass, so a delta that fails in both passes yields
        /// two warnings with the same index.
        /// </summary>
        public async Task<Warnings> Execute(IStockContext context, IProgress<ProgressValue> progress, CancellationToken cancellationToken)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            if (progress == null)
                throw new ArgumentNullException(nameof(progress));

            var warnings = new Warnings();
            var deltas = await GetDeltas(context, cancellationToken);
            // The progress total is deltas times steps: with 10 deltas and 2 steps it is 20.
            var deltasCount = (long)deltas.Length;
            var steps = Enum.GetValues(typeof(PluDeltaExecutionStep));
            var stepsCount = steps.Length;
            var itemsToProcess = deltasCount * stepsCount;
            var stepsCompleted = 0L;

            while (stepsCompleted < stepsCount)
            {
                // Enum.GetValues returns members ordered by value, so ProcessWithEmptyReceipt (0)
                // runs before ProcessWithReceipt (1).
                var step = (PluDeltaExecutionStep)steps.GetValue(stepsCompleted);

                for (long i = 0; i < deltasCount; i++)
                {
                    var delta = deltas[i];

                    try
                    {
                        // Checked before each delta, and the rethrow below lets it end the whole
                        // stage instead of becoming a warning.
                        cancellationToken.ThrowIfCancellationRequested();
                        await ExecuteDelta(delta, step, cancellationToken);
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (InvalidOperationException ex)
                    {
                        // ExecuteDelta turns its failures into InvalidOperationException, so this
                        // catch collects them as warnings and the loop moves on to the next delta.
                        var warning = new Warning(ex.Message, i, "Aktualizácia tovarov");
                        warnings.Add(warning);
                    }

                    // Reports the overall position: with 10 deltas, i = 3 in the second pass
                    // (stepsCompleted = 1) reports 3 + 1 + 10 = 14 of 20.
                    progress.Report(ProgressValue.Create(i + 1 + (stepsCompleted * deltasCount), itemsToProcess));
                }

                stepsCompleted++;
            }

            return warnings;
        }

        /// <summary>
        /// Applies one delta for one step and signals any problem only by throwing
        /// InvalidOperationException, with a message that names the PLU code and the stock.
        /// </summary>
        private async Task ExecuteDelta(PluDelta delta, PluDeltaExecutionStep step, CancellationToken cancellationToken)
        {
            if (delta == null)
                throw new ArgumentNullException(nameof(delta));

            try
            {
                var result = await delta.Apply(step, pluService, cancellationToken);

                if (!result.IsValid)
                {
                    var firstError = result.Errors.First();
                    // Only the first validation error is reported, together with the member it
                    // concerns.
                    throw new InvalidOperationException($"{(delta.State == DeltaState.Update ? "Aktualizácia" : "Vytvorenie")} tovaru s kódom '{delta.Model.Code}' v sklade'{delta.Model.StockName}' bolo vynechané pre validačnú chybu: {firstError.Message} ({firstError.MemberName})");
                }
            }
            catch (Exception ex)
            {
                // This catch also receives the validation exception thrown just above, so that
                // message ends up nested inside this one.
                throw new InvalidOperationException($"{(delta.State == DeltaState.Update ? "Aktualizácia" : "Vytvorenie")} tovaru s kódom '{delta.Model.Code}' v sklade'{delta.Model.StockName}' zlyhalo pre chybu: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Builds one delta per PLU in the context, so a server PLU that is absent from the context
        /// gets no delta.
        /// </summary>
        private async Task<PluDelta[]> GetDeltas(IStockContext context, CancellationToken cancellationToken)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // All server PLUs are fetched in one call and converted to models, then searched
            // linearly for each context PLU.
            var remoteContext = 
                (await pluService.GetAll(cancellationToken)).Items
                .Select(i => i.ToModel())
                .ToArray();
            var deltas = new List<PluDelta>();

            foreach (var remotePlu in context.Plus)
            {
                // Matches on stock name and code together. The server PLU, or null when there is
                // no match, goes to PluDelta as the first constructor argument and the context PLU
                // as the second.
                var localPlu = remoteContext.FirstOrDefault(p => p.StockName == remotePlu.StockName && p.Code == remotePlu.Code);
                var delta = new PluDelta(localPlu, remotePlu);

                deltas.Add(delta);
            }

            return deltas.ToArray();
        }

        /// <summary>
        /// Execute runs the members in declared order, so adding a member adds another pass over
        /// all deltas.
        /// </summary>
        private enum PluDeltaExecutionStep
        {
            ProcessWithEmptyReceipt,
            ProcessWithReceipt
        };

        /// <summary>
        /// A delta over one PLU. When the PLU is created, its server Id is kept so the receipt step
        /// can update the same record.
        /// </summary>
        private class PluDelta : Delta<Plu>
        {
            /// <summary>
            /// Set only by the creation path of the empty-receipt step and read by the creation
            /// path of the receipt step, so both steps must run in that order on the same instance.
            /// </summary>
            private string createdPluId;

            public PluDelta(Plu localPlu, Plu remotePlu)
                : base(localPlu, remotePlu)
            {
            }

            /// <summary>
            /// Returns a merged PLU when any compared field differs and null when none does. Both
            /// inputs must share code and stock name, or it throws.
            /// </summary>
            protected override Plu GetInstanceToUpdateOrDefault(Plu originalPlu, Plu newPlu)
            {
                if (originalPlu == null)
                    throw new ArgumentNullException(nameof(originalPlu));

                if (newPlu == null)
                    throw new ArgumentNullException(nameof(newPlu));

                if (originalPlu.Code != newPlu.Code)
                    throw new InvalidOperationException("Cannot perform comparsion based on plus with non equal codes.");

                if (originalPlu.StockName != newPlu.StockName)
                    throw new InvalidOperationException("Cannot perform comparsion based on plus with non equal stock names.");

                // Collections are compared with SequenceEqual, so the same codes in a different
                // order count as a change. The receipt counts only when both sides have one: a
                // receipt added to a PLU that had none does not by itself trigger an update.
                var wasPluUpdated = originalPlu.ArticleCategoryLabel != newPlu.ArticleCategoryLabel ||
                    originalPlu.Codes.SequenceEqual(newPlu.Codes) == false ||
                    originalPlu.CourseNumber != newPlu.CourseNumber ||
                    originalPlu.Color != newPlu.Color ||
                    originalPlu.Description != newPlu.Description ||
                    originalPlu.IsActive != newPlu.IsActive ||
                    originalPlu.IsDiscountAllowed != newPlu.IsDiscountAllowed ||
                    originalPlu.IsPriceFixed != newPlu.IsPriceFixed ||
                    originalPlu.IsSplittable != newPlu.IsSplittable ||
                    originalPlu.LastPurchasePrice != newPlu.LastPurchasePrice ||
                    originalPlu.MinStockQuantity != newPlu.MinStockQuantity ||
                    originalPlu.Name != newPlu.Name ||
                    originalPlu.OrderEndpointNames.SequenceEqual(newPlu.OrderEndpointNames) == false ||
                    originalPlu.Packaging != newPlu.Packaging ||
                    originalPlu.RetailPrice != newPlu.RetailPrice ||
                    originalPlu.Type != newPlu.Type ||
                    originalPlu.Unit != newPlu.Unit ||
                    originalPlu.VatCategory != newPlu.VatCategory ||
                    (
                        originalPlu.Receipt != null && newPlu.Receipt != null &&
                        originalPlu.Receipt.SequenceEqual(newPlu.Receipt) == false
                    );

                // Missing purchase types are treated as an empty list, so null versus empty is no
                // change. Stock quantities count only when both sides are present.
                var wasStockQuantityUpdated = 
                    (originalPlu.PurchaseTypes ?? new PluPurchaseTypes())
                        .SequenceEqual(newPlu.PurchaseTypes ?? new PluPurchaseTypes(), PluPurchaseTypeEqualityComparer.Instance) == false ||
                    (
                        originalPlu.StockQuantity != null && newPlu.StockQuantity != null &&
                        originalPlu.StockQuantity != newPlu.StockQuantity
                    );

                var needUpdate = wasPluUpdated || wasStockQuantityUpdated;

                if (needUpdate)
                {
                    var pluType = newPlu.Type;
                    var unit = newPlu.Unit;
                    var currency = newPlu.RetailPrice.CurrencyLabel;
                    var stockValue = pluType != PluType.Service ? null : (Money?)new Money(newPlu.StockValue?.Amount ?? decimal.Zero, currency);
                    var stockQuantity = pluType != PluType.Service ? null : (Quantity?)new Quantity(newPlu.StockQuantity?.Amount ?? decimal.Zero, unit);
                    // Only recipes keep a component list, and a recipe without one gets an empty
                    // list rather than null.
                    var receipt = pluType != PluType.Recipe ? null : newPlu.Receipt ?? new PluReceipt();
                    // The merged PLU keeps the server's Id, PriceHistory and StockName and takes
                    // everything else from the new PLU, copying Codes and OrderEndpointNames into
                    // new collections.
                    return new Plu
                    {
                        ArticleCategoryLabel = newPlu.ArticleCategoryLabel,
                        Code = newPlu.Code,
                        Codes = new PluCodes(newPlu.Codes),
                        Color = newPlu.Color,
                        CourseNumber = newPlu.CourseNumber,
                        Description = newPlu.Description,
                        Id = originalPlu.Id,
                        IsActive = newPlu.IsActive,
                        IsDiscountAllowed = newPlu.IsDiscountAllowed,
                        IsPriceFixed = newPlu.IsPriceFixed,
                        IsSplittable = newPlu.IsSplittable,
                        LastPurchasePrice = newPlu.LastPurchasePrice,
                        MinStockQuantity = newPlu.MinStockQuantity,
                        Name = newPlu.Name,
                        OrderEndpointNames = new OrderEndpointNames(newPlu.OrderEndpointNames),
                        Packaging = newPlu.Packaging,
                        PriceHistory = originalPlu.PriceHistory,
                        PurchaseTypes = newPlu.PurchaseTypes,
                        Receipt = receipt,
                        RetailPrice = newPlu.RetailPrice,
                        StockName = originalPlu.StockName,
                        StockQuantity = stockQuantity,
                        StockValue = stockValue,
                        Type = pluType,
                        Unit = unit,
                        VatCategory = newPlu.VatCategory
                    };
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// Returns the local or server-side validation result for this step, or Success when
            /// the step had nothing to do.
            /// </summary>
            public async Task<CyroRex.Validation.ValidationResult> Apply(PluDeltaExecutionStep step, PluApiClient pluApi, CancellationToken cancellationToken)
            {
                CyroRex.Validation.ValidationResult validationResult = null;

                try
                {
                    switch (State)
                    {
                        case DeltaState.Creation:
                            switch (step)
                            {
                                case PluDeltaExecutionStep.ProcessWithEmptyReceipt:
                                    // Works on a deep clone, so emptying the receipt here leaves
                                    // newInstance intact for the receipt step.
                                    var createModel = newInstance.DeepClone();

                                    if (createModel.Receipt != null && createModel.Receipt.Count > 0)
                                        createModel.Receipt = new PluReceipt();

                                    validationResult = createModel.Validate();

                                    if (!validationResult.IsValid)
                                        break;

                                    var createPluRequestDto = PluDto.Create(createModel);

                                    // Remembers the Id returned by the server for the receipt
                                    // step.
                                    createdPluId = (await pluApi.Create(createPluRequestDto, cancellationToken)).Id;

                                    break;
                                case PluDeltaExecutionStep.ProcessWithReceipt:
                                    var updateModel = newInstance;

                                    // A created PLU without receipt items was already complete
                                    // after the first step.
                                    if (updateModel.Receipt == null || updateModel.Receipt.Count == 0)
                                        break;

                                    validationResult = updateModel.Validate();

                                    if (!validationResult.IsValid)
                                        break;

                                    var updatePluRequestDto = PluDto.Create(updateModel);

                                    // Targets the record created in the first step.
                                    updatePluRequestDto.Id = createdPluId;

                                    await pluApi.Update(updatePluRequestDto.Id, updatePluRequestDto, cancellationToken);

                                    break;
                            }

                            break;
                        case DeltaState.Update:
                            switch (step)
                            {
                                case PluDeltaExecutionStep.ProcessWithEmptyReceipt:
                                    // The clone leaves instanceToUpdate with its receipt for the
                                    // second step.
                                    var updateModelWithoutReceipt = instanceToUpdate.DeepClone();

                                    if (updateModelWithoutReceipt.Receipt != null && updateModelWithoutReceipt.Receipt.Count > 0)
                                        updateModelWithoutReceipt.Receipt = new PluReceipt();

                                    validationResult = updateModelWithoutReceipt.Validate();

                                    if (!validationResult.IsValid)
                                        break;

                                    var updatePluRequestDto = PluDto.Create(updateModelWithoutReceipt);

                                    await pluApi.Update(updatePluRequestDto.Id, updatePluRequestDto, cancellationToken);

                                    break;

                                case PluDeltaExecutionStep.ProcessWithReceipt:
                                    var updateModelWithReceipt = instanceToUpdate;

                                    // Only PLUs with receipt items need the second update; for the
                                    // others validationResult stays null.
                                    if (updateModelWithReceipt.Receipt != null && updateModelWithReceipt.Receipt.Count > 0)
                                    {
                                        validationResult = updateModelWithReceipt.Validate();

                                        if (validationResult.IsValid)
                                        {
                                            var updatePluWithReceiptRequestDto = PluDto.Create(updateModelWithReceipt);

                                            await pluApi.Update(updatePluWithReceiptRequestDto.Id, updatePluWithReceiptRequestDto, cancellationToken);
                                        }
                                    }
                                    break;
                            }
                            break;
                    }
                }
                catch (ApiResponseException ex)
                {
                    // Server validation errors are turned into a ValidationResult so the caller
                    // reports them like local ones, while any other API error propagates.
                    if (ex.Response.IsValidationError())
                    {
                        validationResult = ex.Response.ModelState.ToValidationResult();
                    }
                    else
                    {
                        throw;
                    }
                }

                // Null means no validation ran, for example in the receipt step for a PLU without
                // receipt items.
                return validationResult ?? CyroRex.Validation.ValidationResult.Success;
            }

            public override string ToString()
            {
                return $"[{State}] Code: '{Model.Code}', StockName: '{Model.StockName}'";
            }
        }
    }
}
