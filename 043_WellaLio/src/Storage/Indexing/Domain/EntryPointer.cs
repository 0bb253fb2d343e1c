/*
 * Names the lookup indexes used to find stored entries that duplicate ones being inserted, and
 * describes the result of one index lookup. It also defines pointers that refer to an Entry by Id
 * and may or may not have it loaded.
 */
using System;
using System.Collections.Generic;

namespace WellaLio.Storage.Indexing.Domain
{
    enum DuplicateEntryLookupIndex
    {
        BackupAddress,
        CertificateAddress,
        IdentityAddress,
        UnknownAddress,
        RequestAddress,
        RequestUuid,
        RequestOriginUuid,
        RequestInternalId,
        RequestExternalId,
        RequestReceiptNumber,
        RequestOriginUuidSendingCount,
        RequestOriginUuidIsProcessed,
        RequestOrpInternalIdSendingCount,
        RequestOrpExternalIdSendingCount,
        RequestOrpReceiptNumberMonthYearSendingCount,
        RequestOrpTypeAddress,
        ResponseRequestUuid,
        ResponseAddress,
        ResponseOrpTypeAddress,
    }

    internal interface IDuplicateEntryLookupIndexResult
    {
        DuplicateEntryLookupIndex Index { get; }

        IReadOnlyCollection<IEntryPointer<Entry>> Entries { get; }
    }

    internal interface IDuplicateEntryLookupIndexResult<out TEntry> : IDuplicateEntryLookupIndexResult
        where TEntry : Entry
    {
        /// <summary>
        /// Hides the base Entries with a typed collection; an implementation must supply both.
        /// </summary>
        new IReadOnlyCollection<IEntryPointer<TEntry>> Entries { get; }
    }

    internal interface IEntryPointer
    {
        int Id { get; }

        Entry Entry { get; }

        bool HasEntry { get; }

        Type EntryType { get; }

        void SetEntry(Entry entry);
    }

    /// <summary>
    /// Because of "out", a pointer to a derived entry type can be used where
    /// IEntryPointer&lt;Entry&gt; is expected, which lets a typed result's Entries also serve as
    /// the base collection.
    /// </summary>
    internal interface IEntryPointer<out TEntry> : IEntryPointer
        where TEntry : Entry
    {
        new TEntry Entry { get; }
    }
}
