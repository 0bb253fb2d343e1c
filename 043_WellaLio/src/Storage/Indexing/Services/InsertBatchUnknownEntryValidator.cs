/*
 * Finds unknown entries in a batch that duplicate each other, or stored Unknown rows, by address.
 * Every address group from DuplicateEntryLookupHelper becomes one result tagged UnknownAddress. No
 * groups yield an empty list.
 */
namespace WellaLio.Storage.Indexing.Services;

using Domain;
using Domain.Entities;
using Helpers;

internal sealed class InsertBatchUnknownEntryValidator : InsertBatchEntryValidator<UnknownEntry> {
    private readonly IQueryable<Unknown> unknowns;

    public InsertBatchUnknownEntryValidator(IQueryable<Unknown> unknowns) => this.unknowns = unknowns;

    protected override async Task<IEnumerable<DuplicateEntryLookupIndexResult<UnknownEntry>>> LookupDuplicatesAsync(IEnumerable<UnknownEntry> entriesToInsert, LookupDuplicatesOptions options, CancellationToken cancellationToken) {
        List<DuplicateEntryLookupIndexResult<UnknownEntry>> result = new();

        var unknownAddressGroups = await DuplicateEntryLookupHelper.GetEntryPointersWithDuplicateAddressAsync(unknowns, entriesToInsert, options, cancellationToken)
            .ConfigureAwait(false);
        foreach (var group in unknownAddressGroups) {
            var duplicateResult = new DuplicateEntryLookupIndexResult<UnknownEntry>(DuplicateEntryLookupIndex.UnknownAddress, group);
            result.Add(duplicateResult);
        }

        return result;
    }
}
