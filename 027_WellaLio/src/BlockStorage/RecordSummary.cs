/*
 * Summary record that holds a creation date, an optional last backup address and a list of index
 * entries. It can also report the lowest unprocessed request address across those entries.
 */
using System;
using System.Collections.Generic;
using CollectionExtensions;
using WellaLio;
using WellaLio.Core.Data.Records;

namespace BlockStorage
{
    internal sealed class RecordSummary : Record
    {
        private readonly DateTimeOffset _CreateDate;
        private readonly uint? _LastBackupAddress;
        private readonly IReadOnlyCollection<IndexEntry2> _Items;
        public RecordSummary(DateTimeOffset createDate, uint? lastBackupAddress, IReadOnlyCollection<IndexEntry2> items)
        {
            _CreateDate = createDate;
            _LastBackupAddress = lastBackupAddress;
            _Items = items ?? throw new ArgumentNullException(nameof(items));
        }

        public override DateTimeOffset CreateDate
        {
            get
            {
                return _CreateDate;
            }
        }

        public uint? LastBackupAddress
        {
            get
            {
                return _LastBackupAddress;
            }
        }

        public IReadOnlyCollection<IndexEntry2> Items
        {
            get
            {
                return _Items;
            }
        }

        /// <summary>
        /// Scans every item and keeps the smallest FirstUnprocessedRequestAddress, ignoring items
        /// without one. Items at 40, none and 12 give 12. An empty list, or one where no item has
        /// an address, gives null.
        /// </summary>
        public uint? MinUnprocessedAddress()
        {
            uint? value;
            value = null;
            foreach (IndexEntry2 item in Items)
            {
                if (item.FirstUnprocessedRequestAddress.HasValue)
                {
                    if (value.HasValue)
                    {
                        value = global::System.Math.Min(value.Value, item.FirstUnprocessedRequestAddress.Value);
                    }
                    else
                    {
                        value = item.FirstUnprocessedRequestAddress.Value;
                    }
                }
            }

            return value;
        }
    }
}
