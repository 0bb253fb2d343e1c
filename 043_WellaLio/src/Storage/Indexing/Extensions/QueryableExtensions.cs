using System;
using System.Linq;

namespace WellaLio.Storage.Indexing.Extensions
{
    internal static class QueryableExtensions
    {
        /// <summary>
        /// Applies the filter step only when the filter value is set; a null value leaves the query as is.
        /// </summary>
        public static IQueryable<T> ApplyWhenNotNull<T, TValue>(this IQueryable<T> self, TValue value, Func<IQueryable<T>, TValue, IQueryable<T>> apply)
            where TValue : class
            => value is null ? self : apply(self, value);

        public static IQueryable<T> ApplyWhenNotNull<T, TValue>(this IQueryable<T> self, TValue? value, Func<IQueryable<T>, TValue, IQueryable<T>> apply)
            where TValue : struct
            => value.HasValue ? apply(self, value.Value) : self;
    }
}
