/*
 * Records how many items a query returned and, optionally, how many exist in total, and compares
 * results by those two numbers.
 */
using System;
using Adapters;

namespace WellaLio.Core.Data.Queries
{
    public class QueryCountResult : IEquatable<QueryCountResult>
    {
        #region Fields

        private readonly int countField;
        private readonly int? totalCountField;

        #endregion

        #region Constructors

        public QueryCountResult(int count, int? totalCount)
        {
            // The count may not exceed a known total: count 5 with total 3 throws, count 3 with
            // total 5 passes, and with a null total any count is accepted.
            if (totalCount.HasValue && count > totalCount)
                throw new ArgumentOutOfRangeException(nameof(count));

            countField = count;
            totalCountField = totalCount;
        }

        #endregion

        #region Public properties

        public int Count
        {
            get { return countField; }
        }

        public int? TotalCount
        {
            get { return totalCountField; }
        }

        #endregion

        #region Public methods

        public override int GetHashCode()
        {
            return new HashCodeBuilder(new object[] { Count, TotalCount })
                .ToHashCode();
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as QueryCountResult);
        }

        public bool Equals(QueryCountResult other)
        {
            return Equals(this, other);
        }

        public static bool Equals(QueryCountResult first, QueryCountResult second)
        {
            // This is a reference comparison, as the class has no == operator: the same instance
            // or two nulls are equal, and a single null is not.
            if (first == second)
                return true;

            if (first == null || second == null)
                return false;

            return first.Count == second.Count && first.TotalCount == second.TotalCount;
        }

        #endregion
    }
}
