/*
 * List helpers. FindIndex locates the first item a predicate accepts, and UpdateModel uses it to
 * replace the item whose id equals the model's id, or to append the model when none does,
 * returning the position used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Data;

namespace System.Linq
{
    public static class IListExtensions
    {
        public static int FindIndex<T>(this IList<T> source, Predicate<T> predicate)
        {
            var index = -1;
            var found = false;
            var item = source.FirstOrDefault(i => found = predicate(i));

            // A default item cannot tell a match from no match, so a flag records whether one was found.
            if (found)
                index = source.IndexOf(item);

            return index;
        }

        /// <summary>
        /// Ids compare with object.Equals, so two null ids count as equal. Example: with ids [a,
        /// b], a model with id b replaces slot 1 and returns 1, while id c is appended and returns
        /// 2.
        /// </summary>
        public static int UpdateModel<T>(this IList<T> source, T model) where T : class, IModel
        {
            if (source is null) throw new ArgumentNullException(nameof(source));
            if (model is null) throw new ArgumentNullException(nameof(model));

            var modelId = model.GetId();

            int index = source.FindIndex(i => Equals(modelId, i.GetId()));

            if (index != -1)
            {
                source[index] = model;
            }
            else
            {
                index = source.Count;
                source.Add(model);
            }

            return index;
        }
    }
}
