using App.Text;
using System;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// Represents a payment present in the receipt record.
    /// </summary>
    /// <seealso cref="IComparable{T}" />
    public sealed class ReceiptPayment : IComparable<ReceiptPayment>, IComparable
    {
        private readonly ReceiptPaymentName _name;
        private readonly Amount _amount;


        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptPayment"/> class.
        /// </summary>
        /// <param name="name">The payment name.</param>
        /// <param name="amount">The payment amount.</param>
        public ReceiptPayment(ReceiptPaymentName name, Amount amount)
        {
            // Name is required, and a null name throws ArgumentNullException. Amount is a value
            // and is stored as given.
            _name = name ?? throw new ArgumentNullException(StringTable.GetString144());
            _amount = amount;
        }


        /// <summary>
        /// Gets the payment name.
        /// </summary>
        public ReceiptPaymentName Name => _name;

        /// <summary>
        /// Gets the payment amount.
        /// </summary>
        public Amount Amount => _amount;


        #region IEquatable<T>

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked {
                // This mixes the Name and Amount hashes with the same multiplier used by the other
                // data types. The unchecked block lets the products wrap.
                return (((-2128831035 * 16777619)
                      ^ Name?.GetHashCode()) ?? default) * 16777619
                      ^ Amount.GetHashCode();
            }
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
            => Equals(obj as ReceiptPayment);

        /// <inheritdoc />
        public bool Equals(ReceiptPayment other) => Equals(this, other);

        /// <summary>
        /// Determines whether the specified <see cref="ReceiptPayment"/> instances are considered equal.
        /// </summary>
        /// <param name="x">The left object to compare.</param>
        /// <param name="y">The right object to compare.</param>
        [SuppressMessage("Style", "IDE0041:Use 'is null' check", Justification = "<Pending>")]
        public static bool Equals(ReceiptPayment x, ReceiptPayment y)
        {
            if (ReferenceEquals(x, y))
                return true;

            // Casting to object keeps these null tests from calling the overloaded == operator,
            // which would recurse back into this method.
            if ((object)x == null || (object)y == null)
                return false;

            // Two payments are equal only when both name and amount match, which are the same
            // members CompareTo orders by.
            return x.Name == y.Name && x.Amount == y.Amount;
        }

        /// <summary>
        /// Determines whether the specified <see cref="ReceiptPayment"/> instances are considered equal.
        /// </summary>
        /// <param name="x">The left object to compare.</param>
        /// <param name="y">The right object to compare.</param>
        /// <returns>
        ///   <c>true</c> if == is the same instance
        ///   as this instance; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator ==(ReceiptPayment x, ReceiptPayment y) => Equals(x, y);

        /// <summary>
        /// Determines whether the specified <see cref="ReceiptPayment"/> instances are not considered equal.
        /// </summary>
        /// <param name="x">The left object to compare.</param>
        /// <param name="y">The right object to compare.</param>
        /// <returns>
        ///   <c>true</c> if != is not the same instance
        ///   as this instance; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator !=(ReceiptPayment x, ReceiptPayment y) => !Equals(x, y);

        /// <summary>
        /// Creates a new deep copy of this instance.
        /// </summary>
        /// <returns>
        /// A deep copy of this instance.
        /// </returns>
        internal ReceiptPayment Clone() => new ReceiptPayment(Name.DeepClone(), Amount);

        #endregion

        #region IComparable<T>

        /// <inheritdoc />
        [SuppressMessage("Style", "IDE0073:The file header does not match the required text", Justification = "<Pending>")]
        [SuppressMessage("Style", "IDE0041:Use 'is null' check", Justification = "<Pending>")]
        public int CompareTo(object obj)
        {
            // A null argument, or one that is not a ReceiptPayment, throws ArgumentException.
            if (obj is ReceiptPayment receiptPayment)
                return CompareTo(receiptPayment);

            throw new ArgumentException(StringTable.GetString159(), StringTable.GetString135());
        }

        /// <inheritdoc />
        public int CompareTo(ReceiptPayment other)
        {
            if (other == null)
                throw new ArgumentNullException(StringTable.GetString158());

            // Payments sort by name first, and amount only breaks ties.
            int result = Name.CompareTo(other.Name);
            if (result != 0)
                return result;

            return Amount.CompareTo(other.Amount);
        }

        #endregion
    }
}
