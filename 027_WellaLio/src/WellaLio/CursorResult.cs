/*
 * Two thin result types over QueryResult<TPointer> that only pass a list of pointers, and
 * optionally a count and a nullable total count, to the base constructors. They differ in their
 * constraint: CursorResult takes pointers to any model type, and CursorRecordResult only takes
 * pointers to Record-derived records.
 */
using System.Collections.Generic;
using WellaLio.Core.Data.Queries;

namespace WellaLio {
    public class CursorResult<TPointer, TModel> : QueryResult<TPointer> where TPointer : IDataPointer<TModel> {
        public CursorResult(IReadOnlyList<TPointer> items) : base(items) {
        }

        public CursorResult(IReadOnlyList<TPointer> items, int count, int? totalCount) 
            : base(items, count, totalCount) {
        }
    }

    public class CursorRecordResult<TPointer, TRecord> : QueryResult<TPointer> 
                                                      where TPointer : IRecordPointer<TRecord>
                                                      where TRecord : Record {
        public CursorRecordResult(IReadOnlyList<TPointer> items) : base(items) {
        }

        public CursorRecordResult(IReadOnlyList<TPointer> items, int count, int? totalCount)
            : base(items, count, totalCount) {
        }
    }
}
