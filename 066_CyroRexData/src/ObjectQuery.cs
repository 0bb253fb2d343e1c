/*
 * Typed base for entity filters. Each subclass decides through Filter whether an entity passes and
 * supplies its own typed equality. The untyped Equals overrides funnel into that typed comparison,
 * and Empty gives a shared filter with no criteria.
 */
using System;
using System.Linq.Expressions;

namespace CyroRex.Data
{
    /// <summary>
    /// A class that is used to filter entities that will be retrieved from data store.
    /// </summary>
    public abstract class ObjectQuery<T> : ObjectQuery, IEquatable<ObjectQuery<T>> where T : class
    {
        #region Public Fields

        /// <summary>
        /// Single shared instance per closed type T, which lets every entity through.
        /// </summary>
        public static ObjectQuery<T> Empty { get; } = new EmptyObjectQuery<T>();

        #endregion Public Fields

        #region Public Methods

        public abstract bool Equals(ObjectQuery<T> other);

        public abstract bool Filter(T obj);
        #endregion Public Methods

        #region Protected Methods

        protected ObjectQuery()
        {
        }

        #endregion Protected Methods

        #region Object Overrides

        public override bool Equals(object obj)
        {
            if (obj is ObjectQuery<T>)
                return Equals((ObjectQuery<T>)obj);

            return false;
        }

        public override bool Equals(ObjectQuery other)
        {
            // Only a query over the same T can match; any other query, including null, yields
            // false.
            if (other is ObjectQuery<T>)
                return Equals((ObjectQuery<T>)other);

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion Object Overrides
    }
}
