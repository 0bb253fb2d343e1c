using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using CyroRex.Data;

namespace System.Linq
{
    /// <summary>
    /// Index helpers for IList that work through the IList interface, so any IList implementation
    /// can be passed.
    /// </summary>
    public static class IListExtensions
    {
        /// <summary>
        /// Searches for an element that matches the conditions defined by the
        /// specified predicate, and returns the zero-based index of the first
        /// occurrence within the source list.
        /// </summary>
        /// <typeparam name="T">The model type.</typeparam>
        /// <param name="source">The source collection.</param>
        /// <param name="predicate">The <see cref="Predicate{T}"/> delegate that defines the conditions of the element to search for.</param>
        /// <returns>
        /// The zero-based index of the first occurrence of an element that
        /// matches the conditions defined by <paramref name="predicate"/>, if found;
        /// otherwise, –1.
        /// </returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="source"/> is <see langword="null" />.</para>
        /// -or-
        /// <para><paramref name="predicate"/> is <see langword="null" />.</para></exception>
        public static int FindIndex<T>(this IList<T> source, Predicate<T> predicate)
        {
            int ret = -1;
            // The index comes from the first matching item's equality lookup, not from where the
            // predicate matched. With duplicate items, IndexOf returns the first equal item's
            // position.
            bool found = false;
            T foundItem = source.FirstOrDefault(i => found = predicate(i));

            // A default item cannot tell a match from no match, so a flag records whether one was found.
            if (found)
            {
                ret = source.IndexOf(foundItem);
            }

            return ret;
        }

        /// <summary>
        /// Updates an existing model, replacing it in the same location; or if there is no such element, adds a new one to the end of the collection.
        /// </summary>
        /// <typeparam name="T">Type of the model in the collection.</typeparam>
        /// <param name="source">The source collection.</param>
        /// <param name="model">The model.</param>
        /// <returns>The index in the list that indicates the position where the element was updated or added.</returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="source"/> is <see langword="null" />.</para>
        /// -or-
        /// <para><paramref name="model"/> is <see langword="null" />.</para></exception>
        public static int UpdateModel<T>(this IList<T> source, T model)
            where T : class, IModel
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            // Items are matched by GetId equality. The model's id is read once, outside the
            // search.
            object modelId = model.GetId();
            // object.Equals handles a null id on either side. Two null ids count as equal.
            int index = source.FindIndex(i => object.Equals(modelId, i.GetId()));

            if (index != -1)
            {
                // Replacing in place keeps the position. Only the first item with this id is
                // replaced, and any later duplicates stay.
                source[index] = model;
            }
            else
            {
                // Count is read before Add, so it is the new item's index. For example, with 3
                // items the model goes in at index 3.
                index = source.Count;
                source.Add(model);
            }

            return index;
        }
    }
}
