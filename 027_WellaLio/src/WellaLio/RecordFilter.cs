/*
 * Filters records by an optional date range. The base class holds the range and bases equality on
 * it alone. The generic subclass applies the range to a sequence of records through the Filter
 * extension on record sequences.
 */
using System;
using System.Collections.Generic;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;

namespace WellaLio
{
    public class RecordFilter : IEquatable<RecordFilter>
    {
        public DateTimeOffsetRange Date { get; set; }

        public override int GetHashCode()
        {
            return HashCode.Combine(Date);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RecordFilter);
        }

        public bool Equals(RecordFilter other)
        {
            return Equals(this, other);
        }

        public static bool Equals(
            RecordFilter first,
            RecordFilter second)
        {
            if (object.ReferenceEquals(first, second))
            {
                return true;
            }

            if (first is null ||
                second is null)
            {
                return false;
            }

            // Subclasses inherit this equality. Two RecordFilter<TRecord> instances therefore
            // compare equal whenever their Date ranges do, even if their TRecord types differ.
            return DateTimeOffsetRange.Equals(first.Date, second.Date);
        }
    }

    public class RecordFilter<TRecord> : RecordFilter
        where TRecord : Record
    {
        public virtual IEnumerable<TRecord> Filter(IEnumerable<TRecord> records)
        {
            // When no Date is set, the sequence is returned unchanged.
            if (Date is DateTimeOffsetRange dateRange)
            {
                records = records.Filter(dateRange);
            }

            return records;
        }
    }
}
