/*
 * Collects eight member filters for orders, some reading the order's own fields and some reaching
 * into its Ticket and User, all sharing one operation provider. Equals compares the eight in
 * declaration order, and GetHashCode mixes them in that same order.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class OrderQueryFilter : QueryFilter<Order>, IEquatable<OrderQueryFilter>
    {
        /// <summary>
        /// OrderQuery uses this overload, so its filter always gets a new
        /// NoOpQueryModelFilterOperationProvider.
        /// </summary>
        public OrderQueryFilter() : this(new NoOpQueryModelFilterOperationProvider()) { }

        public OrderQueryFilter(IQueryModelFilterOperationProvider operationProvider) : base(operationProvider)
        {
            Id = GetFilterFor(nameof(Id), (d) => d.Id);
            DeviceName = GetFilterFor(nameof(DeviceName), (d) => d.DeviceName);
            Number = GetFilterFor(nameof(Number), (d) => d.Number);
            // TicketId, TicketName and UserUserName read through the nested Ticket and User
            // objects; each filter is named by its flattened property name, not by the member
            // path.
            TicketId = GetFilterFor(nameof(TicketId), (d) => d.Ticket.Id);
            TicketName = GetFilterFor(nameof(TicketName), (d) => d.Ticket.Name);
            UserUserName = GetFilterFor(nameof(UserUserName), (d) => d.User.UserName);
            IsProcessed = GetFilterFor(nameof(IsProcessed), (d) => d.IsProcessed);
            IsProcessable = GetFilterFor(nameof(IsProcessable), (d) => d.IsProcessable);
        }

        public IQueryModelMemberFilter<Order, string> Id { get; }
        public IQueryModelMemberFilter<Order, string> DeviceName { get; }
        public IQueryModelMemberFilter<Order, int> Number { get; }
        public IQueryModelMemberFilter<Order, string> TicketId { get; }
        public IQueryModelMemberFilter<Order, string> TicketName { get; }
        public IQueryModelMemberFilter<Order, string> UserUserName { get; }
        public IQueryModelMemberFilter<Order, bool> IsProcessed { get; }
        public IQueryModelMemberFilter<Order, bool> IsProcessable { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as OrderQueryFilter);
        }

        /// <summary>
        /// Routes base-typed comparisons to the typed Equals; a QueryFilter of another subclass
        /// casts to null and is unequal.
        /// </summary>
        public override bool Equals(QueryFilter<Order> other)
        {
            return Equals(other as OrderQueryFilter);
        }

        /// <summary>
        /// Null is unequal and the same reference is equal; otherwise all eight member filters must
        /// match through object.Equals, stopping at the first one that differs.
        /// </summary>
        public bool Equals(OrderQueryFilter other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return Equals(Id, other.Id)
                && Equals(DeviceName, other.DeviceName)
                && Equals(Number, other.Number)
                && Equals(TicketId, other.TicketId)
                && Equals(TicketName, other.TicketName)
                && Equals(UserUserName, other.UserUserName)
                && Equals(IsProcessed, other.IsProcessed)
                && Equals(IsProcessable, other.IsProcessable);
                
        }

        /// <summary>
        /// Mixes the eight member hashes into the seed one at a time by wrapping multiplication and
        /// XOR, in Equals order, so reordering these lines changes every resulting hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ Id?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ DeviceName?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Number?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ TicketId?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ TicketName?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ UserUserName?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ IsProcessed?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ IsProcessable?.GetHashCode() ?? 0;
                return hash;
            }
        }
    }
}
