/*
 * Records how a response entry compares with an existing entry that has the same RequestUUID, one
 * flag per compared field.
 */
using System.Collections.Generic;

namespace WellaLio.Storage.Indexing.EntityManagers;

internal sealed class RegistrationResponseEntryValidationResult
{
    public int? EntryIdWithDuplicateRequestUUID { get; set; }
    public bool EqualAddress { get; set; }
    public bool EqualBlocksCount { get; set; }
    public bool EqualDate { get; set; }
    public bool EqualType { get; set; }
    public bool EqualIsProcessed { get; set; }

    /// <summary>
    /// True only when a duplicate entry id exists and all five field flags are set.
    /// </summary>
    public bool IsIdenticalResponse => TryGetEntryIdWithDuplicateRequestUUID(out _)
                                       && EqualAddress
                                       && EqualBlocksCount
                                       && EqualDate
                                       && EqualType
                                       && EqualIsProcessed;

    /// <summary>
    /// GetValueOrDefault turns null into 0, so both a null id and an id of 0 return false.
    /// </summary>
    public bool TryGetEntryIdWithDuplicateRequestUUID(out int id)
    {
        id = EntryIdWithDuplicateRequestUUID.GetValueOrDefault();
        return id != default;
    }
}
