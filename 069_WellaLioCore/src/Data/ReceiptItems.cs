using WellaLio.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// Represents a collection of <see cref="ReceiptItem"/>s
    /// present in the receipt record.
    /// </summary>
    public sealed class ReceiptItems : List<ReceiptItem>, IEquatable<ReceiptItems>
    {
        /// <summary>
        /// The maximum number of receipt items allowed.
        /// </summary>
        public const int MaxItemsCount = 500;


        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptItems"/> class.
        /// </summary>
        public ReceiptItems()
            : this(Array.Empty<ReceiptItem>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptItems"/> class.
        /// </summary>
        /// <param name="list">The list to copy the elements from.</param>
        public ReceiptItems(IEnumerable<ReceiptItem> list)
            : base(capacity: MaxItemsCount)
        {
            // List.AddRange throws ArgumentNullException for a null list. The capacity only
            // reserves room for MaxItemsCount items, and the list still grows past it on Add or
            // AddRange.
            AddRange(list);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptItems"/> class.
        /// </summary>
        /// <param name="list">The list to copy the elements from.</param>
        public ReceiptItems(IList<ReceiptItem> list)
            : base(capacity: MaxItemsCount)
        {
            // This behaves the same as the IEnumerable overload. It is chosen when the argument is
            // statically an IList.
            AddRange(list);
        }


        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The unchecked block lets the multiplications wrap instead of throwing
            // OverflowException in a checked build. The scaled element hashes are summed, so
            // element order does not change the hash, as Equals ignores it.
            unchecked {
                var hash = (int)2166136261;
                for (int i = 0; i < Count; i++) {
                    hash += 16777619 * (this[i]?.GetHashCode() ?? default);
                }

                return hash;
            }
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Any IEnumerable<ReceiptItem> is accepted here, not only ReceiptItems. Other objects
            // become null and compare unequal.
            return Equals(this, obj as IEnumerable<ReceiptItem>);
        }

        /// <summary>
        /// Determines whether all elements of the enumerable object
        /// are equal to all elements of the specified object.
        /// </summary>
        /// <param name="other">The object to compare with.</param>
        public bool Equals(ReceiptItems other)
            => Equals(this, other);

        /// <summary>
        /// Determines whether all elements of a sequence of values
        /// are equal to all elements of another sequence.
        /// </summary>
        /// <param name="x">The left object to compare.</param>
        /// <param name="y">The right object to compare.</param>
        public static bool Equals(ReceiptItems x, ReceiptItems y)
        {
            return Equals((IEnumerable<ReceiptItem>)x, (IEnumerable<ReceiptItem>)y);
        }

        /// <summary>
        /// Determines whether all elements of a sequence of values
        /// are equal to all elements of another sequence.
        /// </summary>
        /// <param name="x">The left object to compare.</param>
        /// <param name="y">The right object to compare.</param>
        public static bool Equals(IEnumerable<ReceiptItem> x, IEnumerable<ReceiptItem> y)
        {
            // Two nulls, or the same instance, compare equal.
            if (ReferenceEquals(x, y))
                return true;

            // Both sides are sorted with ReceiptItem.CompareTo, so order is ignored but duplicates
            // count. {A, A, B} equals {B, A, A} but not {A, B, B}.
            if (x != null && y != null)
                return x.OrderBy(c => c).SequenceEqual(y.OrderBy(c => c));

            // Exactly one side is null here.
            return false;
        }

        /// <summary>
        /// Determines whether this sequence and the specified sequence are
        /// equal based on whether they have the same elements and in the same order.
        /// </summary>
        /// <param name="x">The left object to compare.</param>
        /// <param name="y">The right object to compare.</param>
        [SuppressMessage("Style", "IDE0041:Use 'is null' check", Justification = "<Pending>")]
        public static bool SequenceEqual(ReceiptItems x, ReceiptItems y)
        {
            return SequenceEqual((IEnumerable<ReceiptItem>)x, (IEnumerable<ReceiptItem>)y);
        }

        /// <summary>
        /// Determines whether this sequence and the specified sequence are
        /// equal based on whether they have the same elements and in the same order.
        /// </summary>
        /// <param name="x">The left object to compare.</param>
        /// <param name="y">The right object to compare.</param>
        [SuppressMessage("Style", "IDE0041:Use 'is null' check", Justification = "<Pending>")]
        public static bool SequenceEqual(IEnumerable<ReceiptItem> x, IEnumerable<ReceiptItem> y)
        {
            if (ReferenceEquals(x, y))
                return true;

            // Order matters here, so {A, B} and {B, A} are not equal.
            if (x != null && y != null)
                return x.SequenceEqual(y);

            return false;
        }

        /// <summary>
        /// Gets the sum of price of all items in the collection.
        /// </summary>
        public Amount GetTotalAmount()
        {
            return IEnumerableExtensions.GetTotalAmount(this);
        }

        /// <summary>
        /// Creates a new deep copy of this instance.
        /// </summary>
        /// <returns>
        /// A deep copy of this instance.
        /// </returns>
        internal ReceiptItems Clone() => new ReceiptItems(this.Select(c => c.Clone()).ToList());
    }
}
