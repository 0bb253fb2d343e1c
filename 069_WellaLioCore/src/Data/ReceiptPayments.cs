using App.Text;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// Represents a collection of <see cref="ReceiptPayment"/>s
    /// present in the receipt record.
    /// </summary>
    public sealed class ReceiptPayments : List<ReceiptPayment>
    {
        /// <summary>
        /// The maximum number of receipt payments allowed.
        /// </summary>
        public const byte MaxItemsCount = 50;


        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptPayments"/> class.
        /// </summary>
        public ReceiptPayments() : base(MaxItemsCount)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptPayments"/> class.
        /// <para>Copies all the elements of the specified collection.</para>
        /// </summary>
        /// <param name="collection">The collection to copy elements from.</param>
        public ReceiptPayments(IEnumerable<ReceiptPayment> collection) : base(MaxItemsCount)
        {
            // A null collection fails here with ArgumentNullException, before the size check that
            // would also reject it.
            if (collection == null)
                throw new ArgumentNullException(StringTable.GetString160());

            // Validation runs before AddRange, so a rejected collection adds nothing. The sequence
            // is enumerated twice, once to count it and once to copy it.
            Validate(collection);

            AddRange(collection);
        }


        #region Static methods

        /// <summary>
        /// Validates the specified collection.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <exception cref="ArgumentException">If collection doesn't satisfy all rules.</exception>
        private static void Validate(IEnumerable<ReceiptPayment> collection)
        {
            if (!IsValid(collection))
                throw new ArgumentException(StringTable.GetString161(), StringTable.GetString160());
        }

        /// <summary>
        /// Determines whether the specified collection is valid.
        /// </summary>
        /// <param name="collection">The collection.</param>
        public static bool IsValid(IEnumerable<ReceiptPayment> collection)
        {
            // A collection passes only with fewer than MaxItemsCount payments, so 49 is accepted
            // and 50 is rejected. Only the constructor checks this limit. Add and AddRange on an
            // existing list do not check it.
            return collection != null
                   && collection.Count() < MaxItemsCount;
        }

        #endregion

        #region IEquatable<T>

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked {
                var hash = (int)2166136261;
                for (int i = 0; i < Count; i++) {
                    hash += 16777619 * (this[i]?.GetHashCode() ?? default);
                }

                return hash;
            }
        }

        /// <inheritdoc />
        public override bool Equals(object obj) => Equals(obj as ReceiptPayments);

        /// <inheritdoc />
        public bool Equals(ReceiptPayments other) => Equals(this, other);

        /// <summary>
        /// Determines whether the specified <see cref="ReceiptPayments"/> instances are considered equal.
        /// </summary>
        /// <param name="x">The left object to compare.</param>
        /// <param name="y">The right object to compare.</param>
        public static bool Equals(ReceiptPayments x, ReceiptPayments y) => Equals((IEnumerable<ReceiptPayment>)x, (IEnumerable<ReceiptPayment>)y);

        /// <summary>
        /// Determines whether the specified <see cref="ReceiptPayments"/> instances are considered sequenial equal.
        /// </summary>
        /// <param name="x">The left object to compare.</param>
        /// <param name="y">The right object to compare.</param>
        public static bool SequenceEqual(ReceiptPayments x, ReceiptPayments y) => SequenceEqual((IEnumerable<ReceiptPayment>)x, (IEnumerable<ReceiptPayment>)y);

        /// <summary>
        /// Determines whether the specified enumerable instances are considered equal.
        /// </summary>
        /// <param name="x">The left object to compare.</param>
        /// <param name="y">The right object to compare.</param>
        public static bool Equals(IEnumerable<ReceiptPayment> x, IEnumerable<ReceiptPayment> y)
        {
            if (ReferenceEquals(x, y))
                return true;

            // Both sides are sorted with ReceiptPayment.CompareTo first, so order is ignored but
            // duplicates count.
            if (x != null && y != null)
                return x.OrderBy(c => c).SequenceEqual(y.OrderBy(c => c));

            return false;
        }

        /// <summary>
        /// Determines whether the specified enumerable instances are considered sequenial equal.
        /// </summary>
        /// <param name="x">The left object to compare.</param>
        /// <param name="y">The right object to compare.</param>
        public static bool SequenceEqual(IEnumerable<ReceiptPayment> x, IEnumerable<ReceiptPayment> y)
        {
            if (ReferenceEquals(x, y))
                return true;

            // Order matters here.
            if (x != null && y != null)
                return x.SequenceEqual(y);

            return false;
        }

        /// <summary>
        /// Creates a new deep copy of this instance.
        /// </summary>
        /// <returns>
        /// A deep copy of this instance.
        /// </returns>
        internal ReceiptPayments Clone() => new ReceiptPayments(this.Select(c => c.Clone()).ToList());

        #endregion
    }
}
