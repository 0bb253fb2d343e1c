/*
 * Declares an equatable, enumerable set of include options for one model type, which can be looked
 * up by member name and changed by adding, removing, including or excluding.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.Data.Querying
{
    public interface IIncludeOptions 
        : IEnumerable<IIncludeOption>
        , IEquatable<IIncludeOptions>
    {
        Type ModelType { get; }

        IReadOnlyList<IIncludeOption> Items { get; }

        IIncludeOption this[string memberName] { get; }

        bool Add(IIncludeOption includeOption);

        bool Remove(IIncludeOption includeOption);


        bool Contains(string memberName);

        IIncludeOption Find(string memberName);


        /// <summary>
        /// Include takes its own TModel type argument, separate from ModelType.
        /// </summary>
        void Include<TModel>(string memberName);

        void Exclude(string memberName);

        void ExcludeAll();
    }
}
