/*
 * Defines two query result types that only pass items and counts through to QueryResult. They
 * differ in the pointer constraint: one takes pointers to any model via IDataPointer, the other
 * pointers to Record-derived types via IRecordPointer.
 */
using System.Collections.Generic;
using WellaLio.Core.Data.Records;

namespace WellaLio.Core.Data.Queries
{
    public class CursorResult<TPointer, TModel> : QueryResult<TPointer>
        where TPointer : IDataPointer<TModel>
    {
        #region Constructors

        public CursorResult(IReadOnlyList<TPointer> items)
            : base(items)
        {
        }

        /// <summary>
        /// The three-argument form hands count and totalCount straight to QueryResult; the
        /// one-argument form leaves them to QueryResult's own overload.
        /// </summary>
        public CursorResult(IReadOnlyList<TPointer> items, int count, int? totalCount)
            : base(items, count, totalCount)
        {
        }

        #endregion
    }

    public class CursorRecordResult<TPointer, TRecord> : QueryResult<TPointer>
        where TPointer : IRecordPointer<TRecord>
        where TRecord : Record
    {
        #region Constructors

        public CursorRecordResult(IReadOnlyList<TPointer> items)
            : base(items)
        {
        }

        public CursorRecordResult(IReadOnlyList<TPointer> items, int count, int? totalCount)
            : base(items, count, totalCount)
        {
        }

        #endregion
    }
}
