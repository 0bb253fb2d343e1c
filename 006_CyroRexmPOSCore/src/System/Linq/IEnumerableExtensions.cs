using System;
using System.Collections.Generic;

using CyroRex.mPOS.Core.Models;

namespace System.Linq
{
    /// <summary>
    /// Extension methods placed in System.Linq so they resolve wherever LINQ is imported, with no
    /// extra using directive.
    /// </summary>
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Converts the contents of a <see cref="IEnumerable{T}"/> to a <see cref="DomainObjectList{T}"/>.
        /// </summary>
        /// <typeparam name="TSource">The type of the source items.</typeparam>
        /// <param name="source">The source sequence to convert.</param>
        /// <returns>A new <see cref="DomainObjectList{T}"/> containing the contents from the provided source.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="source" /> is null.</exception>'
        public static DomainObjectList<TSource> ToDomainObjectList<TSource>(this IEnumerable<TSource> source)
            where TSource : DomainObject
        {
            // The sequence is copied once into a list, so later changes to the source do not
            // affect the returned DomainObjectList.
            return new DomainObjectList<TSource>(source.ToList());
        }

        /// <summary>
        /// Returns the first element of a sequence of plus according to the <paramref name="pluId"/> provided, 
        /// or a default value if no such element is found.
        /// </summary>
        /// <param name="source">The collection of plus.</param>
        /// <param name="pluId"></param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is <see langword="null"/>.</exception>
        public static Plu FirstOrDefault(this IEnumerable<Plu> source, PluId pluId)
        {
            // This guard runs before the enumeration starts, so a null source fails at once.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // This is a linear scan in source order, so the first match wins when several items
            // share the same code and stock name.
            foreach(Plu plu in source)
            {
                // A match needs both Code and StockName to be equal. Items with the same code in
                // another stock are not matches.
                if (plu.Code == pluId.Code && plu.StockName == pluId.StockName)
                {
                    return plu;
                }
            }

            // Returns null, not an exception, when the sequence is empty or nothing matches.
            return null;
        }
    }
}
