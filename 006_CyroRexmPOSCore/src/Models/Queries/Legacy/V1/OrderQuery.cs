/*
 * Describes which orders to fetch: optional open and closed flags plus an optional ticket id list.
 * Filter tests one Order in memory, and the explicit cast turns the same criteria into an
 * OrderQueryFilter. Equals and GetHashCode let two queries with matching criteria compare and hash
 * alike, with the nested comparer covering the id array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Data;
using CyroRex.NData.Extensions;

namespace CyroRex.mPOS.Core.Models.Queries.Legacy.V1
{
	public sealed partial class OrderQuery : ObjectQuery<Order>
	{
		private static readonly TicketIdArrayEqualityComparer ticketIdListComparer = new TicketIdArrayEqualityComparer();

		/// <summary>
		/// Builds a new instance on every read, so a caller can set properties on it without
		/// affecting anyone else's copy.
		/// </summary>
		public static OrderQuery Empty => new OrderQuery();

		public bool? OnlyOpened { get; set; }

		public bool? OnlyClosed { get; set; }

		public string[] TicketIds { get; set; }
		
		public override int GetHashCode()
			// ReSharper disable NonReadonlyMemberInGetHashCode
		{
			unchecked
			{
				const int Prime = 16777619;

				var hash = (int) 2166136261; // Offset Basis

				// FNV-style step: the running hash is multiplied by the prime first, because *
				// binds tighter than ^, and then XORed with the property's hash.
				hash = (hash * Prime ^ OnlyOpened?.GetHashCode()) ?? 0;
				hash = (hash * Prime ^ OnlyClosed?.GetHashCode()) ?? 0;
				hash = hash * Prime ^ ticketIdListComparer.GetHashCode(TicketIds);

				return hash;
			}
		}
		// ReSharper restore NonReadonlyMemberInGetHashCode

		public override bool Equals(ObjectQuery<Order> other)
			=> Equals(other as OrderQuery);

		public bool Equals(OrderQuery other)
			=> (this == other)
			   || (other != null && other.OnlyOpened == OnlyOpened && other.OnlyClosed == OnlyClosed
			                                       && ticketIdListComparer.Equals(TicketIds, other.TicketIds));

		/// <summary>
		/// Each check runs only while result is still true, and each can only narrow it. A null or
		/// false flag adds no condition. Both flags set to true reject every order, since none is
		/// both processed and unprocessed.
		/// </summary>
		public override bool Filter(Order o) {
			var result = o != null;
			if (result && OnlyClosed == true) {
				result &= o.IsProcessed;
			}
			if (result && OnlyOpened == true) {
				result &= !o.IsProcessed;
			}
			// A null or empty list means any ticket. Otherwise the order's ticket id must equal
			// one of the entries exactly.
			if (result && TicketIds?.Length > 0) {
				result &= TicketIds.Contains(o.Ticket.Id);
			}

			return result;
		}

		public static explicit operator OrderQueryFilter(OrderQuery query) {
			if (query == null) {
				throw new ArgumentNullException(nameof(query));
			}

			var result = new OrderQueryFilter();
			if (query.OnlyClosed == true) {
				result.IsProcessed.Equal(true);
			}

			if (query.OnlyOpened == true) {
				result.IsProcessable.Equal(true);
			}

			if (query.TicketIds?.Length > 0) {
				result.TicketId.In(query.TicketIds);
			}

			return result;
		}

		private partial class TicketIdArrayEqualityComparer : IEqualityComparer<string[]>
		{
			/// <summary>
			/// Order-sensitive: ["a","b"] and ["b","a"] go through different steps. A null list
			/// returns the offset basis unchanged.
			/// </summary>
			public int GetHashCode(string[] list) {
				unchecked {
					const int Prime = 16777619;

					var hash = (int) 2166136261; // Offset Basis

					if (list != null) {
						foreach (var ticketId in list) {
							hash = (hash * Prime ^ ticketId?.GetHashCode()) ?? 0;
						}
					}

					return hash;
				}
			}
		}
	}
}
