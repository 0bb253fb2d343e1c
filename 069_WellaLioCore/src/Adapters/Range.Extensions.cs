/*
 * Computes the overlap of two ranges whose bounds may be missing by taking the later start and the
 * earlier end, and treats any non-null intersection as an overlap. The overloads without a
 * comparer fall back to the values' own IComparable ordering.
 */
using System;
using System.Collections.Generic;
using WellaLio.Core.Data.Queries;
using WellaLio;

namespace Adapters
{
	internal static class RangeOperations
	{
		public static Range<T> Intersect<T>(Range<T> first, Range<T> second)
			where T : struct, IComparable
		{
			return Intersect(first, second, new ComparableComparer<T>());
		}

		public static Range<T> Intersect<T>(Range<T> first, Range<T> second, IComparer<T> comparer)
			where T : struct, IComparable
		{
			if (first == null)
			{
				throw new ArgumentNullException(nameof(first));
			}

			if (second == null)
			{
				throw new ArgumentNullException(nameof(second));
			}

			if (comparer == null)
			{
				throw new ArgumentNullException(nameof(comparer));
			}

			// Check if one of the ranges is unbounded
			if (first.IsUnbounded())
			{
				// An unbounded argument is handled by returning the other argument itself, not a
				// copy, so the caller gets back that same instance.
				return second;
			}

			if (second.IsUnbounded())
			{
				return first;
			}

			// Extract the start and end points of both ranges
			var firstFrom = first.From;
			var firstTo = first.To;
			var secondFrom = second.From;
			var secondTo = second.To;

			// Compute the intersection range
			var intersectionFrom = firstFrom.HasValue && secondFrom.HasValue
				? (comparer.Compare(firstFrom.Value, secondFrom.Value) >= 0 ? firstFrom : secondFrom)
				: firstFrom ?? secondFrom;

			// The later start and earlier end win, with ties going to the first range. A bound
			// missing on one side takes the other side's bound, and two missing bounds stay
			// missing. Example: [1,5] with [3,∞) gives start 3 and end 5.
			var intersectionTo = firstTo.HasValue && secondTo.HasValue
				? (comparer.Compare(firstTo.Value, secondTo.Value) <= 0 ? firstTo : secondTo)
				: firstTo ?? secondTo;

			// Check if the ranges do not intersect
			bool doesNotIntersect = intersectionFrom.HasValue && intersectionTo.HasValue &&
				comparer.Compare(intersectionFrom.Value, intersectionTo.Value) > 0;

			// A start past the end means the ranges are disjoint: [1,2] and [4,6] give start 4 and
			// end 2, so null is returned. Equal ends still count, so [1,3] and [3,5] yield [3,3].
			if (doesNotIntersect)
			{
				return null; // No intersection exists
			}

			// Return the intersected range
			return new Range<T>(intersectionFrom, intersectionTo);
		}

		/// <summary>
		/// Ranges that only touch at an endpoint count as overlapping, because the shared point
		/// forms a non-null intersection.
		/// </summary>
		public static bool Overlaps<T>(Range<T> first, Range<T> second)
			where T : struct, IComparable
		{
			return Overlaps(first, second, new ComparableComparer<T>());
		}

		public static bool Overlaps<T>(Range<T> first, Range<T> second, IComparer<T> comparer)
			where T : struct, IComparable
		{
			return Intersect(first, second, comparer) != null;
		}
	}
}
