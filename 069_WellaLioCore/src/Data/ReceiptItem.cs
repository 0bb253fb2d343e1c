using Adapters;
using App.Text;
using WellaLio.Core.Extensions;
using WellaLio.Core.Validation;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// Represents a receipt item.
    /// </summary>
    /// <seealso cref="IComparable{T}" />
    public sealed class ReceiptItem : IComparable<ReceiptItem>, IComparable
    {
        private readonly ReceiptItemType _type;
        private readonly ReceiptItemName _name;
        private readonly Amount _price;
        private readonly UnitPriceAmount _unitPrice;
        private readonly Quantity _quantity;
        private readonly ReferenceReceiptId _referenceReceiptId;
        private readonly VatRate _vatRate;
        private readonly TaxFreeReason? _taxFreeReason;
        private readonly Seller _seller;
        private readonly VoucherNumber _voucherNumber;
        private readonly ReceiptText _description;


        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptItem"/> class.
        /// </summary>
        /// <param name="type">The type of the item.</param>
        /// <param name="name">The item name.</param>
        /// <param name="unitPrice">The unit price.</param>
        /// <param name="quantity">The quantity - amount in decimal units and its unit of measure.</param>
        /// <param name="vatRate">The VAT rate in percent.</param>
        /// <param name="specialRegulation">
        /// The special regulation tax-free reason.
        /// Can be <c>null</c>.
        /// </param>
        /// <param name="referenceReceiptId">
        /// The referenced receipt identifier.
        /// Can be <c>null</c> for <see cref="ReceiptItemType.Sale"/>.
        /// </param>
        /// <param name="seller">
        /// The seller of the vouchers/tickets.
        /// Can be <c>null</c> for <see cref="ReceiptItemType.Sale"/>.
        /// </param>
        /// <param name="voucherNumber">
        /// The unique identifier of the voucher/ticket.
        /// Can be <c>null</c> for <see cref="ReceiptItemType.Sale"/>.
        /// </param>
        /// <param name="description">The optional item description.</param>
        public ReceiptItem(ReceiptItemType type,
                           ReceiptItemName name,
                           UnitPriceAmount unitPrice,
                           Quantity quantity,
                           VatRate vatRate,
                           TaxFreeReason? specialRegulation = null,
                           ReferenceReceiptId referenceReceiptId = null,
                           Seller seller = null,
                           VoucherNumber voucherNumber = null,
                           ReceiptText description = null)
            : this(new ReceiptItemData
            {
                Type = type,
                Name = name,
                UnitPrice = unitPrice,
                Quantity = quantity,
                Price = unitPrice * quantity,
                VatRate = vatRate,
                SpecialRegulation = specialRegulation,
                ReferenceReceiptId = referenceReceiptId,
                Seller = seller,
                VoucherNumber = voucherNumber,
                Description = description
            })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptItem"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="data"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="data"/> is invalid.</exception>
        [SuppressMessage("Style", "IDE0039:Use local function", Justification = "<Pending>")]
        public ReceiptItem(ReceiptItemData data)
        {
            if (data == null)
                throw new ArgumentNullException(StringTable.GetString153());

            // Validation runs before any field is assigned, so invalid data never produces a
            // partly built item.
            ValidationResult result = data.Validate();

            // Only the first failure goes into the exception message. Any further failures are
            // dropped.
            if (result.HasErrors) {
                MemberValidationFailure firstFailure = result.Errors.First();
                throw new ArgumentException(StringTable.GetString154() + firstFailure.Message + StringTable.GetString155(), StringTable.GetString153());
            }

            // Reference-typed parts are deep-cloned so that later edits to the data object cannot
            // change this item. Value-like parts are assigned as they are.
            _type = data.Type;
            _name = data.Name?.DeepClone();
            _unitPrice = data.UnitPrice;
            _price = data.Price;
            _quantity = data.Quantity;
            _referenceReceiptId = data.ReferenceReceiptId?.DeepClone();
            _vatRate = data.VatRate;
            _taxFreeReason = data.SpecialRegulation;
            _seller = data.Seller?.DeepClone();
            _voucherNumber = data.VoucherNumber?.DeepClone();
            _description = data.Description?.Duplicate();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptItem"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c>.</exception>
        [SuppressMessage("Style", "IDE0039:Use local function", Justification = "<Pending>")]
        public ReceiptItem(ReceiptItem item)
        {
            if (item == null)
                throw new ArgumentNullException(StringTable.GetString156());

            // Name and Description get fresh copies. The other members are taken as the source
            // item exposes them.
            _type = item.Type;
            _name = item.Name?.DeepClone();
            _price = item.Price;
            _unitPrice = item.UnitPrice;
            _quantity = item.Quantity;
            _referenceReceiptId = item.ReferenceReceiptId;
            _vatRate = item.VatRate;
            _taxFreeReason = item.SpecialRegulation;
            _seller = item.Seller;
            _voucherNumber = item.VoucherNumber;
            _description = item.Description?.Duplicate();
        }


        /// <summary>
        /// Gets the type of the item.
        /// </summary>
        public ReceiptItemType Type => _type;

        /// <summary>
        /// Gets the item name.
        /// </summary>
        public ReceiptItemName Name => _name;

        /// <summary>
        /// Gets the price in EUR including VAT.
        /// <para>
        /// Russian: Сумма (Результат умножения Цена за единицу без НДС на Количество товара или услуги).
        /// </para>
        /// </summary>
        public Amount Price => _price;

        /// <summary>
        /// Gets the unit price VAT exclusive.
        /// <para>
        /// Russian: Цена за единицу без НДС.
        /// </para>
        /// </summary>
        public UnitPriceAmount UnitPrice => _unitPrice;

        /// <summary>
        /// Gets the quantity - amount in decimal units and its unit of measure.
        /// </summary>
        public Quantity Quantity => _quantity;

        /// <summary>
        /// Gets the referenced receipt identifier.
        /// Can be <c>null</c> if receipt's type is <see cref="ReceiptItemType.Sale"/>.
        /// </summary>
        public ReferenceReceiptId ReferenceReceiptId => _referenceReceiptId;

        /// <summary>
        /// Gets the VAT rate in percent.
        /// </summary>
        public VatRate VatRate => _vatRate;

        /// <summary>
        /// Gets the special regulation tax-free reason.
        /// Can be <c>null</c>.
        /// </summary>
        public TaxFreeReason? SpecialRegulation => _taxFreeReason;

        /// <summary>
        /// Gets the seller of the vouchers/tickets.
        /// Can be <c>null</c> if receipt type is <see cref="ReceiptItemType.Sale"/>.
        /// </summary>
        public Seller Seller => _seller;

        /// <summary>
        /// Gets the unique identifier of the voucher/ticket.
        /// Can be <c>null</c> if receipt type is <see cref="ReceiptItemType.Sale"/>.
        /// </summary>
        public VoucherNumber VoucherNumber => _voucherNumber;

        /// <summary>
        /// Gets the optional item description.
        /// </summary>
        public ReceiptText Description => _description;


        /// <inheritdoc />
        public override int GetHashCode()
        {
            // This hashes the same eleven members that Equals compares. A member added to one must
            // be added to the other so that equal items keep equal hashes.
            return new HashCodeBuilder(new object[]
            {
                Name,
                Price,
                Quantity,
                ReferenceReceiptId,
                Seller,
                SpecialRegulation,
                Type,
                UnitPrice,
                VatRate,
                VoucherNumber,
                Description
            }).ToHashCode();
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
            => Equals(obj as ReceiptItem);

        /// <inheritdoc />
        public bool Equals(ReceiptItem other)
        {
            // A null argument is never equal to an item.
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Each member is compared with its own != operator, so each member type's equality
            // rules decide the outcome.
            if (Name != other.Name)
                return false;

            if (Price != other.Price)
                return false;

            if (Quantity != other.Quantity)
                return false;

            if (ReferenceReceiptId != other.ReferenceReceiptId)
                return false;

            if (Seller != other.Seller)
                return false;

            if (SpecialRegulation != other.SpecialRegulation)
                return false;

            if (Type != other.Type)
                return false;

            if (UnitPrice != other.UnitPrice)
                return false;

            if (VatRate != other.VatRate)
                return false;

            if (VoucherNumber != other.VoucherNumber)
                return false;

            if (Description != other.Description)
                return false;

            return true;
        }

        /// <summary>
        /// Creates a new deep copy of this instance.
        /// </summary>
        /// <returns>
        /// A deep copy of this instance.
        /// </returns>
        internal ReceiptItem Clone() => new ReceiptItem(this);


        #region IComparable<T>

        /// <inheritdoc />
        [SuppressMessage("Style", "IDE0041:Use 'is null' check", Justification = "<Pending>")]
        [SuppressMessage("Style", "IDE0073:The file header does not match the required text", Justification = "<Pending>")]
        public int CompareTo(object obj)
        {
            // Any argument that is not a ReceiptItem throws ArgumentException, including null,
            // because the pattern match fails for null.
            if (obj is ReceiptItem receiptItem)
                return CompareTo(receiptItem);

            throw new ArgumentException(StringTable.GetString157(), StringTable.GetString135());
        }

        /// <inheritdoc />
        [SuppressMessage("Style", "IDE0041:Use 'is null' check", Justification = "<Pending>")]
        public int CompareTo(ReceiptItem other)
        {
            if (other == null)
                throw new ArgumentNullException(StringTable.GetString158());

            // The sort keys run in this order: Name, Price, Quantity, then the optional reference
            // id, seller and tax-free reason, then Type, UnitPrice, VatRate, voucher number and
            // description. The first difference decides.
            int result = Name.CompareTo(other.Name);
            if (result != 0)
                return result;

            result = Price.CompareTo(other.Price);
            if (result != 0)
                return result;

            result = Quantity.CompareTo(other.Quantity);
            if (result != 0)
                return result;

            // For optional members, a missing value sorts before a present one. If this item has a
            // value and the other does not, the result is 1.
            if (ReferenceReceiptId != null && other.ReferenceReceiptId != null) {
                result = ReferenceReceiptId.CompareTo(other.ReferenceReceiptId);
                if (result != 0)
                    return result;
            }
            else {
                if (ReferenceReceiptId != null)
                    return 1;

                if (other.ReferenceReceiptId != null)
                    return -1;
            }

            if (Seller != null && other.Seller != null) {
                result = Seller.CompareTo(other.Seller);
                if (result != 0)
                    return result;
            }
            else {
                if (Seller != null)
                    return 1;

                if (other.Seller != null)
                    return -1;
            }

            // The nullable enum values are compared through Value only after both sides are known
            // to have one.
            if (SpecialRegulation != null && other.SpecialRegulation != null) {
                result = SpecialRegulation.Value.CompareTo(other.SpecialRegulation.Value);
                if (result != 0)
                    return result;
            }
            else {
                if (SpecialRegulation != null)
                    return 1;

                if (other.SpecialRegulation != null)
                    return -1;
            }

            result = Type.CompareTo(other.Type);
            if (result != 0)
                return result;

            result = UnitPrice.CompareTo(other.UnitPrice);
            if (result != 0)
                return result;

            result = VatRate.CompareTo(other.VatRate);
            if (result != 0)
                return result;

            if (VoucherNumber != null && other.VoucherNumber != null) {
                result = VoucherNumber.CompareTo(other.VoucherNumber);
                if (result != 0)
                    return result;
            }
            else {
                if (VoucherNumber != null)
                    return 1;

                if (other.VoucherNumber != null)
                    return -1;
            }

            // Description is the last key, so its comparison result is returned as is.
            if (Description != null && other.Description != null) {
                result = Description.CompareTo(other.Description);
                return result;
            }

            if (Description != null)
                return 1;

            if (other.Description != null)
                return -1;

            // This is reached only when both descriptions are null. The result is 0 here because
            // every earlier key compared equal.
            return result;
        }

        #endregion
    }
}
