/*
 * Keeps a named list of filters for one model type and passes a model only when every registered
 * filter passes it. Subclasses register filters with AddFilter or obtain them on demand through
 * GetFilter and GetFilterFor, which reuse an existing entry or build one from the operations the
 * provider returns for the key. The list is the shared state; each read and write locks it, and
 * because Monitor locks are reentrant the nested calls from GetFilter into AddFilter do not block.
 * Equality is left to subclasses, and every interface Equals overload forwards to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

using CyroRex.NData.Providers;
using CyroRex.Reflection.Extensions;

namespace CyroRex.NData
{
    public abstract class QueryFilter<TModel> : IQueryFilter<TModel> where TModel : class
    {
        private readonly CompositeQueryModelFilterOperationProvider operationProvider;
        private readonly IList<FilterRegistrationInfo> filters;

        #region Constructors

        public QueryFilter() : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        public QueryFilter(IQueryModelFilterOperationProvider operationProvider)
        {
            if(operationProvider == null)
                throw new System.ArgumentNullException(nameof(operationProvider));

            // The given provider is wrapped in a composite, and that wrapper is what new filters
            // ask for their operations.
            this.operationProvider = new CompositeQueryModelFilterOperationProvider(operationProvider);

            this.filters = new List<FilterRegistrationInfo>();
        }

        #endregion

        #region Public Properties

        public Type ModelType
        {
            get { return typeof(TModel); }
        }

        #endregion

        #region Protected Properties

        protected IQueryModelFilterOperationProvider OperationProvider
        {
            get { return operationProvider; }
        }

        #endregion

        #region Public Methods

        public abstract bool Equals(QueryFilter<TModel> other);

        /// <summary>
        /// A model of another type throws InvalidCastException; null passes through the cast to the
        /// typed overload.
        /// </summary>
        public bool Filter(object model)
        {
            return Filter((TModel)model);
        }

        /// <summary>
        /// All returns true for an empty list, so a filter with nothing registered passes every
        /// model; evaluation stops at the first filter that fails.
        /// </summary>
        public virtual bool Filter(TModel model)
        {
            lock(filters)
                return filters.All(filterInfo => filterInfo.Filter.Passes(model));
        }

        #endregion

        #region Protected Methods

        protected void AddFilter(string filterKey, IQueryModelFilter<TModel> filter)
        {
            AddFilterInternal(filterKey, filter);
        }

        protected void AddFilter<TValue>(string filterKey, IQueryModelFilter<TValue> filter)
        {
            AddFilterInternal(filterKey, filter);
        }

        protected void AddFilter<TValue>(string filterKey, IQueryModelMemberFilter<TModel, TValue> filter)
        {
            AddFilterInternal(filterKey, filter);
        }

        private void AddFilterInternal(string filterKey, IQueryModelFilter filter)
        {
            if(filter == null)
                throw new ArgumentNullException(nameof(filter));

            lock(filters)
            {
                // Keys must be unique: a second registration under the same key throws instead of
                // replacing the first. Null or empty keys find nothing here and are rejected by
                // FilterRegistrationInfo.
                if(ContainsFilter(filterKey))
                    throw new InvalidOperationException($"Filter with name '{filterKey}' already exists.");

                filters.Add(new FilterRegistrationInfo(filterKey, filter));
            }
        }

        protected bool RemoveFilter(string filterKey)
        {
            lock(filters)
            {
                FilterRegistrationInfo filterInfo = FindFilterRegistrationInfo(filterKey);
                // Returns false when no filter has that name.
                return filterInfo != null ? filters.Remove(filterInfo) : false;
            }
        }

        protected bool ContainsFilter(string name)
        {
            return FindFilter(name) != null;
        }

        protected IQueryModelFilter FindFilter(string name)
        {
            return FindFilterRegistrationInfo(name)?.Filter;
        }

        private FilterRegistrationInfo FindFilterRegistrationInfo(string name)
        {
            // Names compare with ordinal, case-sensitive equality, and the first match wins.
            lock(filters)
                return filters.FirstOrDefault(i => i.Name == name);
        }

        /// <summary>
        /// With no argument the key is the calling member's name, so a property getter named Age
        /// gets or creates the filter keyed "Age".
        /// </summary>
        protected IQueryModelFilter<TModel> GetFilter([CallerMemberName] string filterKey = null)
        {
            lock(filters)
            {
                IQueryModelFilter<TModel> filter;

                IQueryModelFilter existingFilter = FindFilter(filterKey);
                // An entry under this key that is not a model filter for TModel makes the call
                // throw rather than be replaced.
                if(existingFilter is IQueryModelFilter<TModel>)
                    filter = (IQueryModelFilter<TModel>)existingFilter;
                else if(existingFilter == null)
                {
                    // The new filter is registered under the key before it is returned, so later
                    // calls with the same key reuse it.
                    filter = new QueryModelFilter<TModel>(operationProvider.GetOperations(filterKey));
                    AddFilter(filterKey, filter);
                }
                else
                    throw new InvalidOperationException($"The different filter with name '{filterKey}' is already registered.");

                return filter;
            }
        }

        protected IQueryModelMemberFilter<TModel, TValue> GetFilterFor<TValue>(
            string filterKey,
            Expression<Func<TModel, TValue>> memberExpression)
        {
            if(memberExpression == null)
                throw new ArgumentNullException(nameof(memberExpression));

            MemberPathInfo memberPathInfo = MemberPathInfo.Create(memberExpression);
            return GetFilterFor<TValue>(filterKey, memberPathInfo);
        }

        protected IQueryModelMemberFilter<TModel, TValue> GetFilterFor<TValue>(
            string filterKey,
            string memberPath)
        {
            MemberPathInfo memberPathInfo = MemberPathInfo.Create(typeof(TModel), memberPath);
            // Only the string overload needs this check; the expression overload takes TValue from
            // the expression's result type.
            if(memberPathInfo.LastMember.GetUnderlyingType() != typeof(TValue))
                throw new ArgumentException($"Member path does not point to member with type '{typeof(TValue)}'.", nameof(memberPath));

            return GetFilterFor<TValue>(filterKey, memberPathInfo);
        }

        private IQueryModelMemberFilter<TModel, TValue> GetFilterFor<TValue>(
            string filterKey,
            MemberPathInfo memberPathInfo)
        {
            if(string.IsNullOrEmpty(filterKey))
                throw new ArgumentException("Value can not be empty.", nameof(filterKey));

            lock(filters)
            {
                IQueryModelMemberFilter<TModel, TValue> filter;

                // Reuse is decided by member route, not by key: a second call for the same member
                // returns the first filter even under another key, while a new member under a key
                // already in use throws in AddFilterInternal.
                IQueryModelMemberFilter existingFilter = FindMemberFilter(memberPathInfo.Route);
                if(existingFilter is IQueryModelMemberFilter<TModel, TValue>)
                    filter = (IQueryModelMemberFilter<TModel, TValue>)existingFilter;
                else if(existingFilter == null)
                {
                    IEnumerable<IQueryModelFilterOperation> operations = operationProvider.GetOperations(filterKey);

                    filter = new QueryModelMemberFilter<TModel, TValue>(
                        memberPathInfo,
                        operations);
                    AddFilter<TValue>(filterKey, filter);
                }
                else
                    throw new InvalidOperationException($"The different member filter with name '{filterKey}' is already registered.");

                return filter;
            }
        }

        /// <summary>
        /// Returns the first member filter whose MemberName equals the given path, or null.
        /// </summary>
        protected IQueryModelMemberFilter FindMemberFilter(string memberPath)
        {
            lock(filters)
                return (IQueryModelMemberFilter)filters.FirstOrDefault(i => i.Filter is IQueryModelMemberFilter && ((IQueryModelMemberFilter)i.Filter).MemberName == memberPath)?.Filter;
        }

        /// <summary>
        /// Copied to an array inside the lock so callers can enumerate without holding it while
        /// other threads change the list.
        /// </summary>
        public IEnumerable<IQueryModelMemberFilter> GetMemberFilters()
        {
            lock(filters)
                return filters
                    .Where(i => i.Filter is IQueryModelMemberFilter)
                    .Select(i => (IQueryModelMemberFilter)i.Filter)
                    .ToArray();
        }

        /// <summary>
        /// Except compares filters with their default equality and also drops duplicate entries
        /// from the result.
        /// </summary>
        public IEnumerable<IQueryModelFilter> GetModelFilters()
        {
            lock(filters)
                return filters
                    .Select(i => i.Filter) //Get all filters.
                    .Except(GetMemberFilters()) //Except member filters.
                    .ToArray();
        }

        public IEnumerable<IQueryModelFilter> GetAllFilters()
        {
            lock(filters)
                return filters
                    .Select(i => i.Filter)
                    .ToArray();
        }

        #endregion

        #region Interface Implementations

        #region IEnumerable<IQueryModelFilter>

        /// <summary>
        /// Enumerates a snapshot, so adding or removing filters during a foreach does not disturb
        /// the loop.
        /// </summary>
        public IEnumerator<IQueryModelFilter> GetEnumerator()
        {
            return GetAllFilters().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IEquatable<IQueryFilter<TModel>>

        bool IEquatable<IQueryFilter<TModel>>.Equals(IQueryFilter<TModel> other)
        {
            // An argument that is not a QueryFilter<TModel> reaches the abstract Equals as null.
            return Equals(other as QueryFilter<TModel>);
        }

        bool IEquatable<CyroRex.Data.Querying.IQueryFilter<TModel>>.Equals(CyroRex.Data.Querying.IQueryFilter<TModel> other)
        {
            return Equals(other as QueryFilter<TModel>);
        }

        #endregion

        #region IEquatable<IQueryFilter>

        bool IEquatable<IQueryFilter>.Equals(IQueryFilter other)
        {
            return Equals(other as QueryFilter<TModel>);
        }

        bool IEquatable<CyroRex.Data.Querying.IQueryFilter>.Equals(CyroRex.Data.Querying.IQueryFilter other)
        {
            return Equals(other as QueryFilter<TModel>);
        }

        #endregion

        #endregion
    }
}
