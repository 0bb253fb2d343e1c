/*
 * Declares an equatable, enumerable set of sort options for one model type, which can be looked up
 * by member name and mirrors the include options set.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.Data.Querying
{
    public interface ISortOptions
        : IEnumerable<ISortOption>
        , IEquatable<ISortOptions>
    {
        Type ModelType { get; }

        IReadOnlyList<ISortOption> Items { get; }

        ISortOption this[string memberName] { get; }

        bool Add(ISortOption sortOption);

        bool Remove(ISortOption sortOption);


        bool Contains(string memberName);

        ISortOption Find(string memberName);


        /// <summary>
        /// Sort takes its own TModel type argument.
        /// </summary>
        void Sort<TModel>(string memberName, SortOrder order);

        void Reset(string memberName);

        void Reset();
    }
}
