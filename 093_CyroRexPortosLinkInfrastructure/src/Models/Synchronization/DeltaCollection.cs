/*
 * Builds an ordered, read-only list of deltas from partial models. A subclass turns each partial
 * into a delta in CreateDelta, with access to the models passed to the constructor. Add and
 * AddRange append in call order, and the IReadOnlyList members expose the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Infrastructure.Models.Synchronization
{
    public abstract class DeltaCollection<TDelta, TPartial, TModel> : IReadOnlyList<TDelta>
        where TDelta : Delta<TModel>
        where TPartial : class, IPartial<TModel>
        where TModel : class
    {
        private readonly IList<TDelta> items;              // buffer to store added deltas
        /// <summary>
        /// Model set handed to subclasses for use in CreateDelta; this base class only null-checks
        /// it and never reads it.
        /// </summary>
        protected readonly IReadOnlyCollection<TModel> models;

        public DeltaCollection(IReadOnlyCollection<TModel> models)
        {
            this.models = models ?? throw new ArgumentNullException(nameof(models));

            items = new List<TDelta>();
        }

        protected abstract TDelta CreateDelta(TPartial partialModel);

        public void AddRange(IEnumerable<TPartial> partials)
        {
            // Items are added one at a time, so an exception partway through leaves the earlier
            // partials already in the collection.
            foreach (var item in partials)
            {
                Add(item);
            }
        }

        public void Add(TPartial partial)
        {
            if (partial is null)
            {
                throw new ArgumentNullException(nameof(partial));
            }

            TDelta delta = CreateDelta(partial);
            // A null delta from the subclass breaks the CreateDelta contract and is rejected
            // before it can enter the list.
            if (delta is null)
            {
                throw new InvalidOperationException("Delta composition returned null value.");
            }

            items.Add(delta);
        }

        // IReadOnlyList<TDelta> impl.

        public int Count => items.Count;

        public TDelta this[int index] => items[index];

        public IEnumerator<TDelta> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
