/*
 * Immutable skip/take pair for paging, where a null Skip or Take means that bound is not set. None
 * is the default value, so it sets neither bound, and TakeFirst skips 0 and takes 1. Equality
 * compares both nullable values.
 */
using System;
using System.Diagnostics;

namespace CyroRex.Data
{
	public struct Pagination: IEquatable<Pagination>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Pagination none = default;

		public static Pagination None => none;

		public static Pagination TakeFirst { get; } = new(0, 1);

		/// <summary>
		/// The int-to-uint cast is unchecked by default, so a negative int wraps around; for
		/// example, -1 becomes 4294967295.
		/// </summary>
		public Pagination(int skip, int take)
			: this((uint)skip, (uint)take) { }

		public Pagination(uint skip, uint take)
		{
			Skip = skip;
			Take = take;
		}

		public Pagination(uint? skip, uint? take)
		{
			Skip = skip;
			Take = take;
		}

		public uint? Skip { get; }
		public uint? Take { get; }

		public override int GetHashCode()
		{
			unchecked
			{
				int hash = (int)2166136261;
				// If Skip is null, the lifted expression is null and ?? resets hash to 0, and the
				// Take line does the same.
				hash = ((hash * 16777619) ^ Skip?.GetHashCode()) ?? 0;
				hash = ((hash * 16777619) ^ Take?.GetHashCode()) ?? 0;
				return hash;
			}
		}

		public override bool Equals(object obj)
			=> obj is Pagination pagination
				&& Equals(pagination);

		public bool Equals(Pagination other)
			=> Skip == other.Skip && Take == other.Take;

		public static bool operator ==(Pagination item1, Pagination item2)
			=> ReferenceEquals(item1, item2) || item1.Equals(item2);

		public static bool operator !=(Pagination item1, Pagination item2)
			=> !(item1 == item2);
	}
}
