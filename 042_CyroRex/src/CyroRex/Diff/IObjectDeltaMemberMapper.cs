using System;
using System.Collections.Generic;

namespace CyroRex.Diff
{
	/// <summary>
	/// Defines mapper used for custom mapping of <typeparamref name="T"/> members
	/// in object comparison process.
	/// </summary>
	/// <typeparam name="T">Type of object being compared.</typeparam>
    public interface IObjectDeltaMemberMapper<T, TKey>
        where T : class
    {

        /// <summary>
        /// Gets an collection of a
        /// <see cref="IObjectDeltaMemberMapperEntries{TKey}">members' comaprison configuration</see>.
        /// </summary>
        IObjectDeltaMemberMapperEntries<TKey> Entries { get; }


        /// <summary>
        /// Defines how is a member <paramref name="memberKey">identified by the key</paramref>
        /// compared.
        /// </summary>
        /// <param name="memberKey">Key of member to get configuration for.</param>
        /// <param name="memberValueGetter">A function that gets compared member's values.</param>
        /// <param name="deltaFactory">Optioinally used <see cref="DeltaFactoryDelegate">delta factory</see>.</param>
        /// <param name="equalityComparer">Optionally used custom equality comparer for member values.</param>
        /// <returns>An instance of the member's value delta.</returns>
        Delta For(TKey memberKey,
            Func<T, TKey, DeltaValue> memberValueGetter,
            DeltaFactoryDelegate? deltaFactory = null,
            IEqualityComparer<DeltaValue>? equalityComparer = null);

    }
}
