/*
 * Pulls the structured entry out of a LoadResult, either as a try-style check or as an accessor
 * that throws on any mismatch.
 */
using System;
using BlockStorage;

namespace CollectionExtensions
{
	internal static class ReceiptSourceExtensions
	{
		internal static bool TryGetStructured(this LoadResult result, out EntrySource source)
		{
			if (result == null)
				throw new ArgumentNullException(nameof(result));

			// Both flags must hold; a valid but unstructured result yields false and a null
			// source.
			if (result.IsValid && result.IsStructured)
			{
				source = result.GetStructured();
				return true;
			}

			source = null;
			return false;
		}

		internal static EntrySource GetByEntryType(this LoadResult result, EntryType2 entryType)
		{
			// A null result throws ArgumentNullException inside TryGetStructured; an unstructured
			// result or a different entry type throws InvalidOperationException.
			if (result.TryGetStructured(out EntrySource source) && source.Header.EntryType == entryType)
				return source;

			throw new InvalidOperationException($"Entry is not {entryType}.");
		}
	}
}
