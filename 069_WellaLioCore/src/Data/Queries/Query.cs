/*
 * Gives every query a settable Pagination and, in the generic form, an abstract read-only Filter
 * whose type must be a reference type with typed equality.
 */
using System;

namespace WellaLio.Core.Data.Queries
{
    public abstract class Query
    {
        #region Fields

        /// <summary>
        /// Starts as the struct default, which equals Pagination.All.
        /// </summary>
        private Pagination pagination;

        #endregion

        #region Properties

        public Pagination Pagination
        {
            get { return pagination; }
            set { pagination = value; }
        }

        #endregion
    }

    public abstract class Query<TFilter> : Query
        where TFilter : class, IEquatable<TFilter>
    {
        #region Constructors

        protected Query()
        {
        }
        #endregion

        #region Public properties

        public abstract TFilter Filter { get; }

        #endregion
    }
}
