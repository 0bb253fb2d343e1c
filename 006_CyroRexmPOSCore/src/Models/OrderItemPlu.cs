/*
 * Value type that identifies an order item's PLU by name, code, stock name and optional course
 * number. Equality compares all four values. Create builds one from a TicketItemPlu.
 */
using System;
using CyroRex.Common.Extensions;

namespace CyroRex.mPOS.Core.Models
{
    public struct OrderItemPlu : IEquatable<OrderItemPlu>
    {
        /// <summary>
        /// Nothing is validated here, so name and stockName may be null; only Create guards its
        /// input.
        /// </summary>
        public OrderItemPlu(string name, int code, string stockName, int? courseNumber)
        {
            Name = name;
            Code = code;
            StockName = stockName;
            CourseNumber = courseNumber;
        }

        public string? Name { get; }

        public int Code { get; }

        public string? StockName { get; }

        public int? CourseNumber { get; }

        public static bool operator ==(OrderItemPlu a, OrderItemPlu b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            return a.Equals(b);
        }

        public static bool operator !=(OrderItemPlu a, OrderItemPlu b)
            => !(a == b);

        public override bool Equals(object obj)
            => (obj is OrderItemPlu plu) && Equals(plu);

        /// <summary>
        /// All four values must match. String comparison is ordinal and case-sensitive, and a null
        /// CourseNumber equals only another null.
        /// </summary>
        public bool Equals(OrderItemPlu other)
        {
            bool isEqual = true;

            isEqual = isEqual && Name == other.Name;
            isEqual = isEqual && StockName == other.StockName;
            isEqual = isEqual && Code == other.Code;
            isEqual = isEqual && CourseNumber == other.CourseNumber;

            return isEqual;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 27;
                hash = (13 * hash) + Name?.GetHashCode() ?? 0;
                hash = (13 * hash) + StockName?.GetHashCode() ?? 0;
                hash = (13 * hash) + Code.GetHashCode();
                hash = (13 * hash) + CourseNumber?.GetHashCode() ?? 0;
                return hash;
            }
        }

        /// <summary>
        /// Throws on null input rather than returning a default PLU. Description takes precedence,
        /// and Name is used only when AsNullIfEmpty returns null for the description. Code,
        /// StockName and CourseNumber are taken over unchanged.
        /// </summary>
        public static OrderItemPlu Create(TicketItemPlu ticketItemPlu)
        {
            if (ticketItemPlu == null)
            {
                throw new ArgumentNullException(nameof(ticketItemPlu));
            }

            string name = ticketItemPlu.Description.AsNullIfEmpty() ?? ticketItemPlu.Name;
            return new OrderItemPlu(name, ticketItemPlu.Code, ticketItemPlu.StockName, ticketItemPlu.CourseNumber);
        }
    }
}
