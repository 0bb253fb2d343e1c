using System;

namespace CyroRex.Data
{
    /// <summary>
    /// Represents query that is used to fetch entities from a data store.
    /// </summary>
    public sealed class Query<T> : IEquatable<Query<T>> where T : class
    {
        #region Public Fields

        /// <summary>
        /// Combines the match-everything filter with Pagination.None, so this query returns every
        /// record unpaged.
        /// </summary>
        public static Query<T> Empty { get; } = new Query<T>(ObjectQuery<T>.Empty, Pagination.None);

        #endregion Public Fields

        #region Public Constructors

        public Query(ObjectQuery<T> parameters, Pagination pagination)
        {
            // Null parameters are rejected here, so Parameters is never null after construction.
            // Use ObjectQuery<T>.Empty to mean "no filter".
            Parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
            Pagination = pagination;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Object that holds filtering query parameters.
        /// </summary>
        public ObjectQuery<T> Parameters { get; }

        /// <summary>
        /// Object that holds pagination data.
        /// </summary>
        public Pagination Pagination { get; }

        #endregion Public Properties

        #region Object Overrides

        public override int GetHashCode()
        {
            unchecked
            {
                // This is the FNV offset basis, and each field below is folded in by multiplying
                // by the FNV prime and then XOR-ing.
                int hash = (int)2166136261;

                // The order of checks *and* calculations has to stay unchanged because it affects the hash code value.

                hash = ((hash * 16777619) ^ Parameters?.GetHashCode()) ?? 0;
                // Pagination is a value type, so its hash is always mixed in, without a null
                // check.
                hash = (hash * 16777619) ^ Pagination.GetHashCode();
                return hash;
            }
        }

        #endregion Object Overrides

        #region IEquatable<Query<T>> Implementation

        public override bool Equals(object obj)
        {
            return Equals(obj as Query<T>);
        }

        public bool Equals(Query<T> other)
        {
            // A query always equals itself, so this shortcut skips the field comparisons.
            if (ReferenceEquals(this, other))
                return true;

            return other != null &&
            Equals(Parameters, other.Parameters) &&
            Equals(Pagination, other.Pagination);
        }

        #endregion IEquatable<Query<T>> Implementation
    }
}
