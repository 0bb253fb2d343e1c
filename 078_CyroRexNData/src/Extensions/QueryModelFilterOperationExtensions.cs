using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.NData.Operations;

namespace CyroRex.NData.Extensions
{
    /// <summary>
    /// Adds the built-in operations to a filter, e.g. <c>query.Filter.CloseDate.GreaterThanOrEqual(from).LessThanOrEqual(to)</c>.
    /// Each returns the filter, so operations can be chained.
    /// </summary>
    public static class QueryModelFilterOperationExtensions
    {
        public static IQueryModelFilter<TValue> Equal<TValue>(this IQueryModelFilter<TValue> self, TValue value)
            => self.With(new EqQueryModelFilterOperation(typeof(TValue), value));

        /// <summary>
        /// The value is cast to IComparable, so a TValue that doesn't implement it throws
        /// InvalidCastException here. A null value passes as null.
        /// </summary>
        public static IQueryModelFilter<TValue> GreaterThanOrEqual<TValue>(this IQueryModelFilter<TValue> self, TValue value)
            => self.With(new GteQueryModelFilterOperation(typeof(TValue), (IComparable)value));

        public static IQueryModelFilter<TValue> LessThanOrEqual<TValue>(this IQueryModelFilter<TValue> self, TValue value)
            => self.With(new LteQueryModelFilterOperation(typeof(TValue), (IComparable)value));

        /// <summary>
        /// The values are enumerated once and copied now, so later changes to the source don't
        /// reach the filter. A null sequence throws.
        /// </summary>
        public static IQueryModelFilter<TValue> In<TValue>(this IQueryModelFilter<TValue> self, IEnumerable<TValue> values)
            => self.With(new InQueryModelFilterOperation(typeof(TValue), values.Cast<object>().ToList()));

        /// <summary>
        /// Adds the operation to self and returns the same instance, so a chain puts several
        /// operations on one filter.
        /// </summary>
        private static IQueryModelFilter<TValue> With<TValue>(this IQueryModelFilter<TValue> self, IQueryModelFilterOperation operation)
        {
            // Extension methods can be called on null, so the filter is checked explicitly.
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            self.AddOperation(operation);
            return self;
        }
    }
}
