/*
 * Synchronises the stock context's companies with the remote company API. It downloads every
 * remote company once, pairs each local company with the first remote one sharing its CRN, and
 * wraps each pair in a CompanyDelta. Execute then applies the deltas one by one in order.
 * Validation failures and non-cancellation exceptions become warnings, so one bad company does not
 * stop the rest. Cancellation is checked before each delta and rethrown, and progress is reported
 * after every delta whether it succeeded or not.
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
    public class UpdateCompaniesExportStage : IExportStage
    {
        private readonly CompanyApiClient companiesApi;

        public UpdateCompaniesExportStage(PortosClient apiClient)
        {
            companiesApi = apiClient.Companies;
        }

        /// <summary>
        /// Both context and progress must be non-null. The returned Warnings holds one entry per
        /// failed delta, indexed by the delta's position.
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

            // All deltas are built before any write, so the remote list is read only once and
            // writes made in the loop cannot change the matching.
            var deltas = await GetDeltas(context, cancellationToken);

            var deltasCount = deltas.Length;
            for (long i = 0; i < deltasCount; i++)
            {
                var delta = deltas[i];

                string errorMessage = null;
                try
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // Apply returns a non-valid result both for local validation failures and for
                    // validation errors reported by the API; only the first error is put into the
                    // warning.
                    var applyResult = await delta.Apply(companiesApi, cancellationToken);
                    if (!applyResult.IsValid)
                    {
                        var message = applyResult.Errors.First();
                        errorMessage = $"{(delta.State == DeltaState.Update ? "Aktualizácia" : "Vytvorenie")} obchodného partnera s názvom '{delta.Model.Name}' zlyhalo pre validačnú chybu: {message.Message} ({message.MemberName})";
                    }
                }
                catch (OperationCanceledException)
                {
                    // Rethrown so cancellation ends the whole stage instead of being recorded as a
                    // warning by the general catch below.
                    throw;
                }
                catch (Exception ex)
                {
                    errorMessage = $"{(delta.State == DeltaState.Update ? "Aktualizácia" : "Vytvorenie")} obchodného partnera s názvom '{delta.Model.Name}' zlyhalo pre chybu: {ex.Message}";
                }

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    var warning = new Warning(errorMessage, i, "Vytváranie obchodných partnerov");
                    warnings.Add(warning);
                }

                // Reported after every delta, successful or not; with 3 deltas the reports are
                // 1/3, 2/3 and 3/3.
                progress.Report(ProgressValue.Create(i + 1, deltasCount));

                errorMessage = null;
            }

            return warnings;
        }

        /// <summary>
        /// Produces one delta per local company; remote companies with no local counterpart get no
        /// delta here.
        /// </summary>
        private async Task<CompanyDelta[]> GetDeltas(IStockContext context, CancellationToken cancellationToken)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var remoteCompanies = (await companiesApi.GetAll(cancellationToken))
                .Items
                .Select(i => i.ToModel())
                .ToArray();

            var localCompanies = context.Companies;

            var deltas = new List<CompanyDelta>();

            foreach (var localCompany in localCompanies)
            {
                var remoteCompanyCrn = localCompany.CRN;
                // A linear search where the first remote company with an equal CRN wins and null
                // is passed when none matches. The remote match is the first argument, the local
                // company the second.
                var delta = new CompanyDelta(remoteCompanies.FirstOrDefault(i => i.CRN == remoteCompanyCrn), localCompany);
                deltas.Add(delta);
            }

            return deltas.ToArray();
        }

        class CompanyDelta : Delta<Company>
        {
            /// <summary>
            /// Returns null when no compared field differs. Otherwise it returns a deep copy of
            /// newInstance carrying originalInstance's Id, so the update addresses the existing
            /// remote record.
            /// </summary>
            protected override Company GetInstanceToUpdateOrDefault(Company originalInstance, Company newInstance)
            {
                if (originalInstance == null)
                {
                    throw new ArgumentNullException(nameof(originalInstance));
                }
                if (newInstance == null)
                {
                    throw new ArgumentNullException(nameof(newInstance));
                }

                // Both instances must describe the same company, since CRN is the key GetDeltas
                // matched on.
                if (originalInstance.CRN != newInstance.CRN)
                {
                    throw new InvalidOperationException("Cannot determine update requirement based on two companies with different CRNs.");
                }

                // The collections are compared with SequenceEqual, so the same items in a
                // different order also count as a change; element equality depends on each item's
                // own Equals.
                var updateRequired =
                    !originalInstance.Addresses.SequenceEqual(newInstance.Addresses) ||
                    !originalInstance.BankAccounts.SequenceEqual(newInstance.BankAccounts) ||
                    !originalInstance.Contacts.SequenceEqual(newInstance.Contacts) ||
                    originalInstance.DiscountRate != newInstance.DiscountRate ||
                    originalInstance.DueDays != newInstance.DueDays ||
                    originalInstance.IsActive != newInstance.IsActive ||
                    originalInstance.IsTaxPayer != newInstance.IsTaxPayer ||
                    originalInstance.Name != newInstance.Name ||
                    originalInstance.Register != newInstance.Register ||
                    originalInstance.TaxId != newInstance.TaxId ||
                    originalInstance.Type != newInstance.Type ||
                    originalInstance.VatId != newInstance.VatId ||
                    false;

                Company result = null;

                if (updateRequired)
                {
                    // Example: if only Name differs, result is a clone with newInstance's Name and
                    // originalInstance's Id, which Apply later sends via Update(dto.Id, ...).
                    result = newInstance.DeepClone();
                    result.Id = originalInstance.Id;
                }

                return result;
            }

            public CompanyDelta(Company localCompany, Company remoteCompany) : base(localCompany, remoteCompany) { }

            /// <summary>
            /// Validates before each create or update so invalid data is not sent to the API;
            /// deletion is sent without validation. An ApiResponseException that is a validation
            /// error becomes a failed ValidationResult, and any other is rethrown for Execute to
            /// record as a warning.
            /// </summary>
            public async Task<ValidationResult> Apply(CompanyApiClient api, CancellationToken cancellationToken)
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
                                var dto = CompanyDto.Create(instanceToUpdate);
                                await api.Update(dto.Id, dto, cancellationToken);
                            }
                            break;
                        }
                        case DeltaState.Creation:
                        {
                            validationResult = newInstance.Validate();
                            if (validationResult.IsValid)
                            {
                                var dto = CompanyDto.Create(newInstance);
                                await api.Create(dto, cancellationToken);
                            }
                            break;
                        }
                        case DeltaState.Deletion:
                        {
                            await api.Delete(originalInstance.Id, cancellationToken);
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

                // A null result, such as after a deletion or a state the switch does not handle,
                // is reported as success.
                return validationResult ?? ValidationResult.Success;
            }

            public override string ToString()
            {
                return $"[{State}] CRN: '{Model.CRN}'";
            }
        }
    }
}
