using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Services;

namespace WellaLio.Storage.Indexing.Extensions
{
    internal static class DuplicateEntryResolverResultExtensions
    {
        /// <summary>
        /// Logs a batch insert result. All validation results (duplicates and unmatched responses)
        /// come first, then the inserted, replaced and deleted entries. Entry lists are written
        /// only when PrintEntries is set and a serializer exists. Empty lists produce no line.
        /// </summary>
        public static async Task LogAsync(this InsertBatchResult self, ILogger logger, IndexTableStorageService indexTable, IndexTableRestoreResultLogOptions options, CancellationToken cancellationToken)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            // Each validation result goes through the private overload. That overload also
            // requires indexTable to be non-null, and it throws if PrintEntries is set without a
            // serializer.
            foreach (var validationResult in self.ValidationResults)
            {
                await LogAsync(validationResult, logger, indexTable, options, cancellationToken).ConfigureAwait(false);
            }

            var entrySerializer = options.EntrySerializer;
            if (options.PrintEntries && entrySerializer != null)
            {
                if (self.Inserted.Count > 0)
                {
                    var entries = SerializeEntries(self.Inserted, entrySerializer);
                    logger.Log(options.LogLevel, "Úspešne obnovené záznamy: {entries}.", entries);
                }

                if (self.Replaced.Count > 0)
                {
                    var entries = SerializeEntries(self.Replaced, entrySerializer);
                    logger.Log(options.LogLevel, "Nahradené záznamy: {entries}.", entries);
                }

                if (self.Deleted.Count > 0)
                {
                    var entries = SerializeEntries(self.Deleted, entrySerializer);
                    logger.Log(options.LogLevel, "Odstránené záznamy: {entries}.", entries);
                }
            }
        }

        /// <summary>
        /// Same sequence as the batch overload, but the lists are restored, replaced and skipped.
        /// There is no deleted list here.
        /// </summary>
        public static async Task LogAsync(this IndexTableRestoreResult self, ILogger logger, IndexTableStorageService indexTable, IndexTableRestoreResultLogOptions options, CancellationToken cancellationToken)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            foreach (var validationResult in self.ValidationResults)
            {
                await LogAsync(validationResult, logger, indexTable, options, cancellationToken).ConfigureAwait(false);
            }

            var entrySerializer = options.EntrySerializer;
            if (options.PrintEntries && entrySerializer != null)
            {
                if (self.Restored.Count > 0)
                {
                    var entries = SerializeEntries(self.Restored, entrySerializer);
                    logger.Log(options.LogLevel, "Úspešne obnovené záznamy: {entries}.", entries);
                }

                if (self.Replaced.Count > 0)
                {
                    var entries = SerializeEntries(self.Replaced, entrySerializer);
                    logger.Log(options.LogLevel, "Nahradené záznamy: {entries}.", entries);
                }

                if (self.Skipped.Count > 0)
                {
                    var entries = SerializeEntries(self.Skipped, entrySerializer);
                    logger.Log(options.LogLevel, "Preskočené záznamy: {entries}.", entries);
                }
            }
        }

        /// <summary>
        /// Each entry becomes one line. For example, three entries give three serialized lines
        /// joined by two newlines.
        /// </summary>
        private static string SerializeEntries(IEnumerable<Entry> entries, IEntryPointerSerializer entrySerializer)
        {
            return string.Join(Environment.NewLine, entries.Select(entrySerializer.Serialize));
        }

        /// <summary>
        /// Logs one validation result: a summary line for each non-empty duplicate group, and then,
        /// for registration results, the unmatched responses. Unlike the public overloads, which
        /// just skip printing, this throws when PrintEntries is set without an EntrySerializer.
        /// </summary>
        private static async Task LogAsync(this InsertBatchEntryValidationResult self, ILogger logger, IndexTableStorageService indexTable, IndexTableRestoreResultLogOptions options, CancellationToken cancellationToken)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            if (indexTable == null)
            {
                throw new ArgumentNullException(nameof(indexTable));
            }

            if (options.PrintEntries && options.EntrySerializer == null)
            {
                throw new ArgumentException("No entry serializer was specified.", nameof(options));
            }

            var entrySerializer = options.EntrySerializer;

            var duplicateEntries = self
                .Duplicates
                .SelectMany(i => i.Entries);

            // FetchAllAsync runs before any group is logged. With PrintEntries every duplicate
            // entry from all groups is passed in. Otherwise only the first element of the
            // flattened sequence is passed.
            if (options.PrintEntries)
            {
                await indexTable
                    .FetchAllAsync(duplicateEntries, cancellationToken)
                    .ConfigureAwait(false);
            }
            else
            {
                await indexTable
                    .FetchAllAsync(duplicateEntries.Take(1), cancellationToken)
                    .ConfigureAwait(false);
            }

            foreach (var duplicate in self.Duplicates)
            {
                // A group with no entries has no first entry to describe, so it produces no log
                // line at all.
                if (duplicate.Entries.Count == 0)
                {
                    continue;
                }

                // The cast target and the values logged depend on the index. Each branch reads
                // only the first entry of the group, because all entries in a group share the
                // duplicated value.
                if (duplicate.Index == DuplicateEntryLookupIndex.RequestInternalId)
                {
                    var request = duplicate.Entries.First().Entry as RegistrationRequestEntry;
                    logger.Log(options.LogLevel, "Boli nájdené skupiny záznamov s rovnakou hodnotou '{internalId}' pokladne '{cashRegisterCode}' pre index {indexName}.", request.InternalId, request.CashRegisterCode, duplicate.Index.ToString());
                }
                else if (duplicate.Index == DuplicateEntryLookupIndex.RequestExternalId)
                {
                    var request = duplicate.Entries.First().Entry as RegistrationRequestEntry;
                    logger.Log(options.LogLevel, "Boli nájdené skupiny záznamov s rovnakou hodnotou '{externalId}' pokladne '{cashRegisterCode}' pre index {indexName}.", request.ExternalId, request.CashRegisterCode, duplicate.Index.ToString());
                }
                else if (duplicate.Index == DuplicateEntryLookupIndex.RequestReceiptNumber)
                {
                    var request = duplicate.Entries.First().Entry as ReceiptRegistrationRequestEntry;
                    logger.Log(options.LogLevel, "Boli nájdené skupiny záznamov s rovnakou hodnotou čísla dokladu '{receiptNumber}' z '{receiptNumberMonth}/{receiptNumberYear}' pre index {indexName}.", request.ReceiptNumber, request.ReceiptNumberMonth, request.ReceiptNumberYear, duplicate.Index.ToString());
                }
                else if (duplicate.Index == DuplicateEntryLookupIndex.RequestUuid)
                {
                    var request = duplicate.Entries.First().Entry as RegistrationRequestEntry;
                    logger.Log(options.LogLevel, "Boli nájdené skupiny záznamov s rovnakou hodnotou '{requestUuid}' pre index {indexName}.", request.UUID, duplicate.Index.ToString());
                }
                else if (duplicate.Index == DuplicateEntryLookupIndex.RequestOriginUuidSendingCount)
                {
                    var request = duplicate.Entries.First().Entry as RegistrationRequestEntry;
                    logger.Log(options.LogLevel, "Boli nájdené skupiny záznamov s rovnakou hodnotou '{sendingCount}' pre Origin UUID '{originUuid}' pre index {indexName}.", request.OriginUUID, duplicate.Index.ToString());
                }
                else if (duplicate.Index == DuplicateEntryLookupIndex.ResponseRequestUuid)
                {
                    var response = duplicate.Entries.First().Entry as RegistrationResponseEntry;
                    logger.Log(options.LogLevel, "Boli nájdené skupiny záznamov s rovnakou hodnotou '{responseRequestUuid}' pre index {indexName}.", response.RequestUUID, duplicate.Index.ToString());
                }
                else
                {
                    // Indexes without a dedicated branch still get logged, but only with the index
                    // name.
                    logger.Log(options.LogLevel, "Boli nájdené skupiny záznamov s rovnakou hodnotou pre index {indexName}.", duplicate.Index.ToString());
                }

                if (options.PrintEntries && entrySerializer != null)
                {
                    var entries =
                        string.Join(Environment.NewLine,
                            duplicate.Entries.Select(entrySerializer.Serialize));

                    logger.Log(options.LogLevel,
                        "Duplicitné záznamy:" + Environment.NewLine + "{entries}",
                        string.Join(Environment.NewLine, entries));
                }
            }

            // Only registration validation results carry UnmatchedResponses; other result types
            // stop after the duplicate groups.
            if (self is InsertBatchRegistrationEntryValidationResult insertRegistrationEntryResult)
            {
                if (insertRegistrationEntryResult.UnmatchedResponses.Count > 0)
                {
                    logger.Log(options.LogLevel, "Boli nájdené odpovede registrácií bez príslušných požiadaviek.");
                }

                if (options.PrintEntries && entrySerializer != null)
                {
                    var entries =
                        string.Join(Environment.NewLine,
                            insertRegistrationEntryResult.UnmatchedResponses.Select(entrySerializer.Serialize));

                    logger.Log(options.LogLevel,
                        "Opovede:" + Environment.NewLine + "{entries}",
                        string.Join(Environment.NewLine, entries));
                }
            }
        }
    }
}
