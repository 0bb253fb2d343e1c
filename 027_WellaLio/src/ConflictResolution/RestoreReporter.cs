/*
 * Extension methods that write the outcome of a change or restore run to a logger, all at the
 * level given by the export settings. Each public method first awaits the logging of every
 * validation issue in order, then lists the entries in each non-empty category when entry printing
 * is enabled and a display-text provider is set. Issue logging passes the duplicate entries to the
 * entry store's ProcessEntries before writing one message per non-empty duplicate group, with a
 * message chosen by the group's index. It then adds any unmatched responses when the issue is a
 * query issue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Printing.Storage;
using App.RegistrationSync;
using Commands;
using Exchange;
using Microsoft.Extensions.Logging;
using Replies;

#nullable enable

namespace ConflictResolution;

internal static class RestoreReporter
{
    /// <summary>
    /// The client is not null-checked here. LogIssueAsync checks it for each issue, so a null
    /// client fails only when ValidationResults is non-empty.
    /// </summary>
    public static async Task LogChangesAsync(this ChangeSet source, ILogger logger, EntryStore client, ExportSettings context, CancellationToken cancellationToken)
    {
        if (source is null)
            throw new ArgumentNullException(nameof(source));

        if (context is null)
            throw new ArgumentNullException(nameof(context));

        // Issues are awaited one at a time, so their log lines appear in the order of
        // ValidationResults and before the entry listings.
        foreach (ValidationIssue item in source.ValidationResults)
        {
            await item.LogIssueAsync(logger, client, context, cancellationToken).ConfigureAwait(false);
        }

        IDisplayTextProvider? serializer = context.EntrySerializer;

        // Without a serializer the listings are skipped here without error. LogIssueAsync,
        // however, throws for the same settings as soon as there is at least one issue.
        if (context.PrintEntries && serializer != null)
        {
            if (source.Inserted.Count > 0)
            {
                string inserted = RestoreReporter.Report(source.Inserted, serializer);
                logger.Log(context.LogLevel, Resources.Logging.Message_Report_Inserted, inserted);
            }

            if (source.Replaced.Count > 0)
            {
                string replaced = RestoreReporter.Report(source.Replaced, serializer);
                logger.Log(context.LogLevel, Resources.Logging.Message_Report_Replaced, replaced);
            }

            if (source.Deleted.Count > 0)
            {
                string deleted = RestoreReporter.Report(source.Deleted, serializer);
                logger.Log(context.LogLevel, Resources.Logging.Message_Report_Deleted, deleted);
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as LogChangesAsync, but reports restored, replaced and skipped
    /// entries.
    /// </summary>
    public static async Task LogRestoresAsync(this RestoreResult source, ILogger logger, EntryStore client, ExportSettings context, CancellationToken cancellationToken)
    {
        if (source is null)
            throw new ArgumentNullException(nameof(source));

        if (context is null)
            throw new ArgumentNullException(nameof(context));

        foreach (ValidationIssue item in source.ValidationResults)
        {
            await item.LogIssueAsync(logger, client, context, cancellationToken).ConfigureAwait(false);
        }

        IDisplayTextProvider? serializer = context.EntrySerializer;

        if (context.PrintEntries && serializer != null)
        {
            if (source.Restored.Count > 0)
            {
                string inserted = RestoreReporter.Report(source.Restored, serializer);
                // Restored entries are logged under the same message as inserted entries in
                // LogChangesAsync.
                logger.Log(context.LogLevel, Resources.Logging.Message_Report_Inserted, inserted);
            }

            if (source.Replaced.Count > 0)
            {
                string replaced = RestoreReporter.Report(source.Replaced, serializer);
                logger.Log(context.LogLevel, Resources.Logging.Message_Report_Replaced, replaced);
            }

            if (source.Skipped.Count > 0)
            {
                string skipped = RestoreReporter.Report(source.Skipped, serializer);
                logger.Log(context.LogLevel, Resources.Logging.Message_Report_Skipped, skipped);
            }
        }
    }

    /// <summary>
    /// Both public methods call this once per validation issue. It validates the settings, hands
    /// the duplicate entries to the store, and then logs a description of each duplicate group.
    /// </summary>
    private static async Task LogIssueAsync(this ValidationIssue source, ILogger logger, EntryStore client, ExportSettings context, CancellationToken cancellationToken)
    {
        if (source is null)
            throw new ArgumentNullException(nameof(source));

        if (context is null)
            throw new ArgumentNullException(nameof(context));

        if (client is null)
            throw new ArgumentNullException(nameof(client));

        // Entry printing requires a serializer. This check rejects that combination before
        // anything is passed to the store or logged.
        if (context.PrintEntries && context.EntrySerializer == null)
            throw new ArgumentException(Resources.Logging.Message_Report_EntrySerializerRequired, nameof(context));

        IDisplayTextProvider? serializer = context.EntrySerializer;
        // This flattens every group's entries into one lazy sequence. For example, groups holding
        // 2 and 3 entries give 5 entries when printing is enabled, and Take(1) gives only the
        // first of the 5 otherwise.
        IEnumerable<EntryIndexGroup<StorageEntry>> entries = source.Duplicates.SelectMany(x => x.Entries);

        // When entries are printed, all duplicates are processed at once so that the log keeps them together.
        // Otherwise only the first entry is processed.
        if (context.PrintEntries)
        {
            await client.ProcessEntries(entries, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            await client.ProcessEntries(entries.Take(1), cancellationToken).ConfigureAwait(false);
        }

        foreach (DuplicateGroup item in source.Duplicates)
        {
            // Empty groups are skipped because each branch below reads the group's first entry
            // with First().
            if (item.Entries.Count == 0)
                continue;

            // The group index decides which entry type the first entry is read as and which
            // identifying fields go into the message. The index text is always passed as the last
            // argument.
            if (item.Index == ApplyOptions.ReceiptResponse)
            {
                RegistrationBase response = (item.Entries.First().Entry as RegistrationBase)!;
                logger.Log(context.LogLevel, Resources.Logging.Message_DateDuplicatesEntry_ReceiptResponse, response.InternalId, response.CashRegisterCode, item.Index.ToString());
            }
            else if (item.Index == ApplyOptions.ExternalReceiptResponse)
            {
                RegistrationBase response = (item.Entries.First().Entry as RegistrationBase)!;
                logger.Log(context.LogLevel, Resources.Logging.Message_DateDuplicatesEntry_CervicaReceiptResponse, response.ExternalId, response.CashRegisterCode, item.Index.ToString());
            }
            else if (item.Index == ApplyOptions.ReceiptsCheckQuery)
            {
                // Query groups are identified by receipt number, month and year instead of the
                // registration identifiers used by the other branches.
                ReceiptRequestEntry query = (item.Entries.First().Entry as ReceiptRequestEntry)!;
                logger.Log(context.LogLevel, Resources.Logging.Message_DateDuplicatesEntry_ReceiptsCheckQuery, query.ReceiptNumber, query.ReceiptNumberMonth, query.ReceiptNumberYear, item.Index.ToString());
            }
            else if (item.Index == ApplyOptions.ReceiptPart)
            {
                RegistrationBase response = (item.Entries.First().Entry as RegistrationBase)!;
                logger.Log(context.LogLevel, Resources.Logging.Message_DateDuplicatesEntry_ReceiptPart, response.UUID, item.Index.ToString());
            }
            else if (item.Index == ApplyOptions.AsyncResponse)
            {
                RegistrationBase response = (item.Entries.First().Entry as RegistrationBase)!;
                logger.Log(context.LogLevel, Resources.Logging.Message_DateDuplicatesEntry_AsyncResponse, response.SendingCount, response.OriginUUID, item.Index.ToString());
            }
            else if (item.Index == ApplyOptions.ChunkStatusResponse)
            {
                ResponseBase response = (item.Entries.First().Entry as ResponseBase)!;
                logger.Log(context.LogLevel, Resources.Logging.Message_DateDuplicatesEntry_ChunkStatusResponse, response.RequestUUID, item.Index.ToString());
            }
            else
            {
                // Any index not matched above gets a generic message that carries only the index.
                logger.Log(context.LogLevel, Resources.Logging.Message_DateDuplicatesEntry_TransactionEntry, item.Index.ToString());
            }

            // With printing enabled, every entry of the group is listed, one display-text line
            // each, under a heading followed by the schema line.
            if (context.PrintEntries && serializer != null)
            {
                string entriesReport = String.Join(Environment.NewLine, item.Entries.Select(serializer.GetDisplayText));
                logger.Log(context.LogLevel, Resources.Logging.Message_Report_TransactionEntries + Environment.NewLine + Resources.Logging.Message_Report_Schema, String.Join(Environment.NewLine, entriesReport));
            }
        }

        // Only query issues carry unmatched responses, and these are reported after all duplicate
        // groups.
        if (source is QueryValidationIssue queryResult)
        {
            if (queryResult.UnmatchedResponses.Count > 0)
                logger.Log(context.LogLevel, Resources.Logging.Message_Report_UnmatchedQueryResponses);

            if (context.PrintEntries && serializer != null)
            {
                // When the response list is empty, this joins to an empty string.
                string unmatchedReport = String.Join(Environment.NewLine, queryResult.UnmatchedResponses.Select(serializer.GetDisplayText));
                logger.Log(context.LogLevel, Resources.Logging.Message_Report_UnmatchedQueryResponsesContent + Environment.NewLine + Resources.Logging.Message_Report_Schema, String.Join(Environment.NewLine, unmatchedReport));
            }
        }
    }

    /// <summary>
    /// This returns one display-text line per entry, joined with the platform newline. Callers only
    /// invoke it when the collection has at least one entry.
    /// </summary>
    private static string Report(IEnumerable<StorageEntry> source, IDisplayTextProvider serializer)
    {
        string report = String.Join(Environment.NewLine, source.Select(serializer.GetDisplayText));
        return report;
    }
}
