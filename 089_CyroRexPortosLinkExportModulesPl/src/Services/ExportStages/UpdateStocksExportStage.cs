/*
 * Synchronises stocks from the stock context to the server through the stock API client. GetDeltas
 * fetches every server stock and pairs each context stock with the server stock of the same name
 * (or null) in a StockDelta. Execute then applies the deltas one by one in a single pass. A delta
 * that fails validation, locally or on the server, or that throws any error other than
 * cancellation, is recorded as a Warning and the loop continues.
 */
using CyroRex.Validation.Extensions;
using CyroRex.mPOS.ApiClient;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Models;
using CyroRex.Portos.Link.Infrastructure.Extensions;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.mPOS.ApiClient.Exceptions;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Data.DomainModel;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Services.ExportStages
{
    public class UpdateStocksExportStage : IExportStage
    {
        private readonly StockApiClient stockService;

        public UpdateStocksExportStage(PortosClient apiClient)
        {
            stockService = apiClient.Stocks;
        }

        /// <summary>
        /// Each warning gets the zero-based position of its delta, because it is taken before
        /// itemsProcessed is incremented.
        /// </summary>
        public async Task<Warnings> Execute(IStockContext context, IProgress<ProgressValue> progress, CancellationToken cancellationToken)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            if (progress == null)
                throw new ArgumentNullException(nameof(progress));

            var warnings = new Warnings();
            var deltas = await GetDeltas(context, cancellationToken);
            var deltasCount = (long)deltas.Length;
            var itemsProcessed = 0L;

            foreach (var delta in deltas)
            {
                string errorMessage = null;

                try
                {
                    // Checked before each delta; a cancellation is rethrown below rather than
                    // turned into a warning.
                    cancellationToken.ThrowIfCancellationRequested();
                    var result = await delta.Apply(stockService, cancellationToken);

                    if (!result.IsValid)
                    {
                        var firstError = result.Errors.First();
                        // Only the first validation error goes into the warning.
                        errorMessage = $"{(delta.State == DeltaState.Update ? "Aktualizácia" : "Vytvorenie")} skladu s názvom '{delta.Model.Name}' zlyhalo pre validačnú chybu: {firstError.Message} ({firstError.MemberName})";
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Catches every other exception, including non-validation API errors rethrown
                    // by Apply, so one failing stock does not stop the others.
                    errorMessage = $"{(delta.State == DeltaState.Update ? "Aktualizácia" : "Vytvorenie")} skladu s názvom '{delta.Model.Name}' zlyhalo pre chybu: {ex.Message}";
                }

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    var warning = new Warning(errorMessage, itemsProcessed, "Vytváranie skladov");
                    warnings.Add(warning);
                }

                // The pre-increment makes the reported count one-based: the third of 5 deltas
                // reports 3 of 5.
                progress.Report(ProgressValue.Create(++itemsProcessed, deltasCount));

                errorMessage = null;
            }

            return warnings;
        }

        /// <summary>
        /// Only context stocks produce deltas, so server stocks not named in the context get none
        /// here.
        /// </summary>
        private async Task<StockDelta[]> GetDeltas(IStockContext context, CancellationToken cancellationToken)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            var remoteContext =
                (await stockService.GetAll(cancellationToken)).Items
                .Select(i => i.ToModel())
                .ToArray();
            var deltas = new List<StockDelta>();

            foreach (var localStock in context.Stocks)
            {
                var remoteStockName = localStock.Name;
                // Stocks are matched by Name alone. The server stock, possibly null, is passed as
                // the first constructor argument.
                var remoteStock = remoteContext.FirstOrDefault(i => i.Name == remoteStockName);
                var delta = new StockDelta(remoteStock, localStock);

                deltas.Add(delta);
            }

            return deltas.ToArray();
        }

        private class StockDelta : Delta<CyroRex.mPOS.Core.Models.Stock>
        {
            public StockDelta(CyroRex.mPOS.Core.Models.Stock localStock, CyroRex.mPOS.Core.Models.Stock remoteStock)
                : base(localStock, remoteStock)
            {
            }

            /// <summary>
            /// Name is the key, so differing names throw. Description is the only field compared,
            /// and a change returns a deep clone of the new stock.
            /// </summary>
            protected override CyroRex.mPOS.Core.Models.Stock GetInstanceToUpdateOrDefault(CyroRex.mPOS.Core.Models.Stock originalInstance, CyroRex.mPOS.Core.Models.Stock newInstance)
            {
                if (originalInstance == null)
                    throw new ArgumentNullException(nameof(originalInstance));

                if (newInstance == null)
                    throw new ArgumentNullException(nameof(newInstance));

                if (originalInstance.Name != newInstance.Name)
                    throw new InvalidOperationException("Cannot determine update requirement based on two stocks with different names.");

                if (originalInstance.Description != newInstance.Description)
                    return newInstance.DeepClone();

                return null;
            }

            /// <summary>
            /// Validates before each create or update so an invalid stock is not sent. Server
            /// validation errors come back as a ValidationResult, and any other API error
            /// propagates.
            /// </summary>
            public async Task<CyroRex.Validation.ValidationResult> Apply(StockApiClient api, CancellationToken cancellationToken)
            {
                CyroRex.Validation.ValidationResult validationResult = null;

                try
                {
                    switch (State)
                    {
                        case DeltaState.Update:
                            validationResult = instanceToUpdate.Validate();

                            if (!validationResult.IsValid)
                                break;

                            var updateDto = StockDto.Create(instanceToUpdate);

                            // Updates address the stock by its name.
                            await api.Update(updateDto.Name, updateDto, cancellationToken);

                            break;

                        case DeltaState.Creation:
                            validationResult = newInstance.Validate();

                            if (!validationResult.IsValid)
                                break;

                            var createDto = StockDto.Create(newInstance);

                            await api.Create(createDto, cancellationToken);

                            break;

                        case DeltaState.Deletion:
                            // Deletion sends only the original stock's name, with no validation.
                            await api.Delete(originalInstance.Name, cancellationToken);
                            break;
                    }
                }
                catch (ApiResponseException ex)
                {
                    if (ex.Response.IsValidationError())
                    {
                        validationResult = ex.Response.ModelState.ToValidationResult();
                    }
                    else
                    {
                        throw;
                    }
                }

                // Null here means the Deletion branch ran or State matched no case, and both are
                // reported as Success.
                return validationResult ?? CyroRex.Validation.ValidationResult.Success;
            }

            public override string ToString()
            {
                return $"[{State}] Code: '{Model.Name}'";
            }
        }
    }
}
