/*
 * Immutable backup record holding a creation time, an optional previous backup address and a
 * collection of per-register items. It can also find the smallest first-unprocessed request
 * address across all of its items.
 */
using System;
using System.Collections.Generic;
using WellaLio.Core.Data.Records;

namespace WellaLio.Infrastructure.Storage.Core.Domain
{
    internal sealed class BackupRecord : Record
    {
        public BackupRecord(
            DateTimeOffset createDate,
            uint? lastBackupAddress,
            IReadOnlyCollection<BackupRecordItem> items)
        {
            CreateDate = createDate;
            LastBackupAddress = lastBackupAddress;
            // Only items is checked for null, and a null lastBackupAddress is stored as is.
            Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public override DateTimeOffset CreateDate { get; }
        public uint? LastBackupAddress { get; }
        public IReadOnlyCollection<BackupRecordItem> Items { get; }

        /// <summary>
        /// Get the lowest record address of unprocessed entries of backup.
        /// </summary>
        public uint? GetLowestUnprocessedRequestAddress()
        {
            // Starts as null, so items with no first unprocessed address are skipped rather than
            // counted as zero.
            uint? result = null;
            foreach (var item in Items)
            {
                if (item.FirstUnprocessedRequestAddress.HasValue)
                {
                    if (result.HasValue)
                    {
                        // Example: items holding 12, null and 7 set result to 12, leave it at 12,
                        // then lower it to 7.
                        result = Math.Min(result.Value, item.FirstUnprocessedRequestAddress.Value);
                    }
                    else
                    {
                        result = item.FirstUnprocessedRequestAddress.Value;
                    }
                }
            }

            // Null when Items is empty or when no item has a first unprocessed address.
            return result;
        }
    }
}
