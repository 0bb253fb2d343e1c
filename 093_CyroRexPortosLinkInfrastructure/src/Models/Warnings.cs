/*
 * Append-only collection of Warning objects over a private list. Readers see it only as an
 * enumerable with a count, in insertion order.
 */
using System.Collections;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Infrastructure.Models
{
    public sealed class Warnings : IReadOnlyCollection<Warning>
    {
        private readonly List<Warning> data;

        public Warnings()
        {
            data = new List<Warning>();
        }

        public int Count => data.Count;

        public void Add(Warning warning)
        {
            // There is no null check here, so a null entry is stored as it is.
            data.Add(warning);
        }

        public void AddRange(IEnumerable<Warning> warnings)
        {
            // Passing a null sequence throws from List.AddRange.
            data.AddRange(warnings);
        }

        public IEnumerator<Warning> GetEnumerator() => data.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
