/*
 * Holds the set of storage entries an operation wants deleted. Merge combines several results into
 * one, and Cast retypes the entries.
 */
using CollectionExtensions;
using Exchange;
using WellaLio;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ConflictResolution
{
	internal sealed class OperationResult<T>
		where T : StorageEntry
	{
		private static readonly OperationResult<T> empty = new OperationResult<T>();

		private readonly IReadOnlyCollection<T> entriesToDelete;

		public OperationResult()
			: this((IEnumerable<T>)Array.Empty<T>())
		{
		}

		public OperationResult(IEnumerable<T> entriesToDelete)
		{
			this.entriesToDelete = entriesToDelete != null ? entriesToDelete.ToReadOnlyCollection() : null!;
		}

		public IReadOnlyCollection<T> EntriesToDelete => entriesToDelete;

		internal OperationResult<TValue> Cast<TValue>()
			where TValue : StorageEntry
		{
			// Each entry is cast with Enumerable.Cast, so an entry that isn't a TValue raises
			// InvalidCastException when it is enumerated.
			return new OperationResult<TValue>(this.EntriesToDelete.Cast<TValue>());
		}

		public static OperationResult<T> Empty => empty;

		internal static OperationResult<T> Merge(params OperationResult<T>[] results)
		{
			return Merge((IEnumerable<OperationResult<T>>)results);
		}

		internal static OperationResult<T> Merge(IEnumerable<OperationResult<T>> results)
		{
			// Flattens every result's deletions and passes them through
			// DistinctWithDefaultComparer. For example, results {A,B} and {B,C} give a single
			// result holding their combined entries.
			return new OperationResult<T>(
				results
					.SelectMany(t => t.EntriesToDelete)
					.DistinctWithDefaultComparer()
					.ToReadOnlyCollection()
			);
		}
	}
}
