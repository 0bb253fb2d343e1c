using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.Storage.Indexing
{
    /// <summary>
    /// A key with the elements found under it.
    /// </summary>
    internal sealed class Chunk<TKey, TElement> : IGrouping<TKey, TElement>
    {
        private readonly IReadOnlyList<TElement> elements;

        public Chunk(TKey key, IEnumerable<TElement> elements)
        {
            Key = key;
            // Copied once, so later enumeration neither reruns a deferred query nor sees changes
            // to the source. A null sequence throws.
            this.elements = elements.ToList();
        }

        public TKey Key { get; }

        public IEnumerator<TElement> GetEnumerator() => elements.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
