/*
 * Minimal IGrouping that pairs a key with a sequence of elements and enumerates that sequence
 * directly.
 */
using Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ConflictResolution
{
	internal sealed class Grouping<TKey, TElement> : IGrouping<TKey, TElement>
	{
		private readonly IEnumerable<TElement> elements;
		private readonly TKey key;

		public Grouping(TKey key, TElement element)
			: this(key, new[] { element })
		{
		}

		public Grouping(TKey key, IEnumerable<TElement> elements)
		{
			this.key = key;
			// The sequence is kept as given and not copied, so a lazy query runs again on each
			// enumeration.
			this.elements = elements ?? throw new ArgumentNullException(Strings.GetElementsParamName());
		}

		public TKey Key => key;

		public IEnumerator<TElement> GetEnumerator()
		{
			return elements.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
