/*
 * Resolves a document batch's validation result against the database. Duplicates go through a
 * uniqueness validator, and its change plan reshapes the result. Any response still left unmatched
 * aborts the whole batch with an exception. A change set is attached to the outcome only when
 * duplicates existed and every response ended up matched.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Access;
using App.Printing.Storage;
using CashRegister;
using CollectionExtensions;
using Commands;
using ConflictResolution;
using Exchange;
using Messages;
using WellaLio;
using WellaLio.Storage.Indexing;
using Resolution;
using WellaLio.Storage.Indexing.Domain;

namespace DuplicateResolution;

internal sealed class DatabaseContextResolver : ResolverBase<ResponseValidationResult, DocumentRecord>, Access.ResolverBase
{
    /// <summary>
    /// Created once from the context, it produces the change plan whenever a batch contains
    /// duplicates.
    /// </summary>
    private readonly RegistrationUniquenessValidator _uniquenessValidator;

    internal DatabaseContextResolver(DatabaseContext context)
    {
        _uniquenessValidator = new RegistrationUniquenessValidator(context);
    }

    public override async Task<ValidationOutcome<DocumentRecord>> ResolveAsync(ResponseValidationResult validationResult,
        CancellationToken cancellationToken)
    {
        if (validationResult is null)
            throw new ArgumentNullException(nameof(validationResult));

        if (validationResult.Duplicates.Count > 0)
        {
            var changePlan = await _uniquenessValidator.ValidateBatch(validationResult.EntriesToInsert, validationResult.Duplicates, cancellationToken)
                .ConfigureAwait(false);

            // Filters the unmatched responses against the entries the plan deletes, and the result
            // is then rebuilt from the plan's inserts and remaining duplicates.
            var unmatchedResponses = EnumerableExtensions.ExceptOfType<ResponseBase, DocumentRecord>(validationResult.UnmatchedResponses, changePlan.DeletedEntries);

            validationResult = new ResponseValidationResult(changePlan.EntriesToInsert, unmatchedResponses, changePlan.Duplicates);

            var changeSet = EntryDiff.Compute<DocumentRecord>(changePlan.EntriesToInsert, changePlan.EntriesToDelete);

            // With duplicates present but no response left unmatched, the outcome carries the
            // change set computed from the plan's inserts and deletes.
            if (validationResult.UnmatchedResponses.Count == 0)
                return new ValidationOutcome<DocumentRecord>(validationResult, changeSet);
        }

        // Any response left without a matching document fails the whole batch.
        if (validationResult.UnmatchedResponses.Count > 0)
        {
            // Only the first unmatched response's RequestUUID goes into the message.
            var unmatchedResponse = validationResult.UnmatchedResponses.First();
            throw new UniqueConstraintStorageException(Strings.UnmatchedResponseMessagePrefix() + unmatchedResponse.RequestUUID + Strings.UnmatchedResponseMessageSuffix());
        }

        // Reached only when there were no duplicates and no unmatched responses.
        return ValidationOutcome<DocumentRecord>.Create(validationResult);
    }
}
