/*
 * Defines an immutable value holding a PLU name, an integer code and a stock name, with equality
 * over all three fields. Create builds one from a TicketItemPlu and rejects null input.
 */
using System;
using CyroRex.Common.Extensions;

namespace CyroRex.Portos.Core.Models
{
    public struct OrderItemPlu : IEquatable<OrderItemPlu>
    {
        public OrderItemPlu(string name, int code, string stockName)
        {
            Name = name;
            Code = code;
            StockName = stockName;
        }

        public string Name { get; }

        public int Code { get; }

        public string StockName { get; }

        public static bool operator ==(OrderItemPlu a, OrderItemPlu b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            return a.Equals(b);
        }

        public static bool operator !=(OrderItemPlu a, OrderItemPlu b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is OrderItemPlu other && Equals(other);
        }

        public bool Equals(OrderItemPlu other)
        {
            // String == compares ordinally and case-sensitively, and two null names count as
            // equal.
            return
                Name == other.Name &&
                StockName == other.StockName &&
                Code == other.Code;
        }

        /// <summary>
        /// The hash uses the same three fields as Equals, so values that compare equal hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 27;
            hashCode = 13 * hashCode + Name?.GetHashCode() ?? default;
            hashCode = 13 * hashCode + StockName?.GetHashCode() ?? default;
            hashCode = 13 * hashCode + Code.GetHashCode();
            return hashCode;
        }

        public static OrderItemPlu Create(TicketItemPlu ticketItemPlu)
        {
            if (ticketItemPlu == null)
            {
                throw new ArgumentNullException(nameof(ticketItemPlu));
            }

            // Name prefers the ticket item's Description and falls back to its Name when
            // AsNullIfEmpty returns null for the description.
            return new OrderItemPlu(
                ticketItemPlu.Description.AsNullIfEmpty() ?? ticketItemPlu.Name,
                ticketItemPlu.Code,
                ticketItemPlu.StockName);
        }
    }
}
