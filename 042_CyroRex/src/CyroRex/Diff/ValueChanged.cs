/*
 * Holds a new and old value pair that can be projected through a selector.
 */
using System;

namespace CyroRex.Diff {
	public class ValueChanged<T> {

        public ValueChanged(T newValue, T oldValue) {
			NewValue = newValue;
			OldValue = oldValue;
        }


		public T NewValue { get; }


		public T OldValue { get; }


		/// <summary>
		/// A null side becomes default without calling the selector, so the selector never receives
		/// null.
		/// </summary>
		public ValueChanged<U> For<U>(Func<T, U> selector) =>
			new(
				(NewValue is null) ? default! : selector(NewValue),
				(OldValue is null) ? default! : selector(OldValue)
			);
		
	}
}
