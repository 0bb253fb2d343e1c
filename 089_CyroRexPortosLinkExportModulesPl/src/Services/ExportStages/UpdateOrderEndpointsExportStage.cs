/*
 * Synchronises the stock context's order endpoints with the remote order-endpoint API. It
 * downloads all remote endpoints once and builds one delta per local endpoint matched by Name. A
 * sequential apply loop then records validation failures and ordinary exceptions as warnings,
 * rethrows cancellation and reports progress after each delta. Endpoints are identified by Name
 * throughout, for matching and for the update and delete calls. GetInstanceToUpdateOrDefault
 * returns null for every matched pair, giving no update instance for an existing endpoint.
 */
using CyroRex.Validation.Extensions;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.ApiClient.Exceptions;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Models;
using CyroRex.Portos.Link.Infrastructure.Extensions;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Services.ExportStages
{
    public class UpdateOrderEndpointsExportStage : IExportStage
    {
        private readonly OrderEndpointApiClient orderEndpointService;

        public UpdateOrderEndpointsExportStage(PortosClient apiClient)
        {
            orderEndpointService = apiClient.OrderEndpoints;
        }

        /// <summary>
        /// Requires non-null context and progress; returns one warning per failed delta, carrying
        /// its index i.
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

            var deltas = await GetDeltas(context, cancellationToken);

            var deltasCount = deltas.Length;
            // The index is the warning's position and drives progress, so after the second of 5
            // deltas the report is 2 of 5.
            for (int i = 0; i < deltasCount; i++)
            {
                var delta = deltas[i];

                string errorMessage = null;
                try
                {
                    // Checked before each delta so a cancelled export stops between API calls
                    // rather than after all of them.
                    cancellationToken.ThrowIfCancellationRequested();

                    var applyResult = await delta.Apply(orderEndpointService, cancellationToken);
                    if (!applyResult.IsValid)
                    {
                        // Only the first error of the result is reported, with its member name, so
                        // further errors for the same endpoint are not listed.
                        var message = applyResult.Errors.First();
                        errorMessage = $"{(delta.State == DeltaState.Update ? "Aktualizácia" : "Vytvorenie")} objednávkového zariadenia s označením '{delta.Model.Name}' bolo vynechané pre validačnú chybu: {message.Message} ({message.MemberName})";
                    }
                }
                catch (OperationCanceledException)
                {
                    // Rethrown so cancellation aborts the stage; the general catch below would
                    // otherwise turn it into a warning.
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other failure, including a non-validation ApiResponseException rethrown
                    // by Apply, becomes a warning and the loop continues with the next endpoint.
                    errorMessage = $"{(delta.State == DeltaState.Update ? "Aktualizácia" : "Vytvorenie")} objednávkového zariadenia s označením '{delta.Model.Name}' zlyhalo pre chybu: {ex.Message}";
                }

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    var warning = new Warning(errorMessage, i, "Vytváranie objednávkových zariadení");
                    warnings.Add(warning);
                }

                progress.Report(ProgressValue.Create(i + 1, deltasCount));

                errorMessage = null;
            }

            return warnings;
        }

        private async Task<OrderEndpointDelta[]> GetDeltas(IStockContext context, CancellationToken cancellationToken)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // All remote endpoints are fetched once and converted to models before matching.
            var remoteOrderEndpoints = (await orderEndpointService.GetAll(cancellationToken))
                .Items
                .Select(i => i.ToModel())
                .ToArray();

            var localOrderEndpoints = context.OrderEndpoints;

            var deltas = new List<OrderEndpointDelta>();

            foreach (var localOrderEndpoint in localOrderEndpoints)
            {
                var remoteOrderEndpointName = localOrderEndpoint.Name;
                // The first remote endpoint with an equal Name is paired with the local one, or
                // null when none has it; remote endpoints absent locally produce no delta.
                var delta = new OrderEndpointDelta(remoteOrderEndpoints.FirstOrDefault(i => i.Name == remoteOrderEndpointName), localOrderEndpoint);
                deltas.Add(delta);
            }

            return deltas.ToArray();
        }

        class OrderEndpointDelta : Delta<OrderEndpoint>
        {
            public OrderEndpointDelta(OrderEndpoint local, OrderEndpoint remote) : base(local, remote) { }

            /// <summary>
            /// Requires both instances and equal names, then returns null without comparing any
            /// other field, so a matched pair yields no instance to update.
            /// </summary>
            protected override OrderEndpoint GetInstanceToUpdateOrDefault(OrderEndpoint originalInstance, OrderEndpoint newInstance)
            {
                if (originalInstance == null)
                {
                    throw new ArgumentNullException(nameof(originalInstance));
                }
                if (newInstance == null)
                {
                    throw new ArgumentNullException(nameof(newInstance));
                }

                if (originalInstance.Name != newInstance.Name)
                {
                    throw new InvalidOperationException("Cannot determine update requirement based on two order enpdoints with different names.");
                }

                return default(OrderEndpoint);
            }

            /// <summary>
            /// Validates before create or update, and sends update and delete by Name rather than
            /// by an id. API validation errors become a failed ValidationResult; other API errors
            /// are rethrown to Execute.
            /// </summary>
            public async Task<ValidationResult> Apply(OrderEndpointApiClient api, CancellationToken cancellationToken)
            {
                ValidationResult validationResult = null;
                try
                {
                    switch (State)
                    {
                        case DeltaState.Update:
                        {
                            validationResult = instanceToUpdate.Validate();
                            if (validationResult.IsValid)
                            {
                                var dto = OrderEndpointDto.Create(instanceToUpdate);
                                await api.Update(dto.Name, dto, cancellationToken);
                            }
                            break;
                        }
                        case DeltaState.Creation:
                        {
                            validationResult = newInstance.Validate();
                            if (validationResult.IsValid)
                            {
                                var dto = OrderEndpointDto.Create(newInstance);
                                await api.Create(dto, cancellationToken);
                            }
                            break;
                        }
                        case DeltaState.Deletion:
                        {
                            await api.Delete(originalInstance.Name, cancellationToken);
                            break;
                        }
                    }
                }
                catch (ApiResponseException exception)
                {
                    if (exception.Response.IsValidationError())
                    {
                        validationResult = exception.Response.ModelState.ToValidationResult();
                    }
                    else
                    {
                        throw;
                    }
                }

                // Null, as after a deletion or an unhandled state, counts as success.
                return validationResult ?? ValidationResult.Success;
            }

            public override string ToString()
            {
                return $"[{State}] Code: '{Model.Name}'";
            }
        }
    }
}
