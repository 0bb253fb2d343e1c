using WellaLio.Core.Data;
namespace WellaLio;

#pragma warning disable IDE0055 // Fix formatting
#pragma warning disable CS0618

using WellaLio.Validation;

/// <summary>
/// Represents a physical instance of a receipt item - sold product or a service.
/// These values should not be negative in ordinary receipts.
/// </summary>
public sealed class ReceiptItem : IComparable<ReceiptItem>, IComparable
{
	/// <summary>
	/// Creates a new instance having specified values.
	/// </summary>
	/// <param name="type">Type of a transaction.</param>
	/// <param name="name">Name or description of a physical item - sold product or a service.</param>
	/// <param name="unitPrice">A price of the one <paramref name="quantity"/> of this item, including tax and discounts.</param>
	/// <param name="quantity">Quantity of this instance.</param>
	/// <param name="vatRate">VAT rate of this item.</param>
	/// <param name="specialRegulation">Describes why a transaction is subject to <see cref="VatRate.Zero"/> tariff.</param>
	/// <param name="referenceReceiptId">Receipt ID identifies uniquely a return sales receipt, in case this item represents return of a sale.</param>
	/// <param name="seller">Represents an owner of this item, in case it is not the owner of the receipt.</param>
	/// <param name="voucherNumber">Voucher number or ID, for archives.</param>
	/// <param name="description">Custom text or description attached to this instance.</param>
	/// <exception cref="ArgumentException">When any of arguments are null or invalid.</exception>
	public ReceiptItem(
		ReceiptItemType type,
		ReceiptItemName name,
		UnitPriceAmount unitPrice,
		Quantity quantity,
		VatRate vatRate,
		TaxFreeReason? specialRegulation = null,
		ReferenceReceiptId referenceReceiptId = null,
		Seller seller = null,
		VoucherNumber voucherNumber = null,
		ReceiptText description = null
		) : this (new ReceiptItemData()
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
		Description = description,
	})
	{ }

	/// <summary>
	/// Creates a new instance having values of <paramref name="data"/> object.
	/// </summary>
	/// <param name="data">Source of the copying.</param>
	/// <exception cref="ArgumentNullException">When <paramref name="data"/> is null.</exception>
	/// <exception cref="ArgumentException">When any of <paramref name="data"/> items are null or invalid.</exception>
	public ReceiptItem(ReceiptItemData data)
	{
		// Checked before Validate is called, so a null argument raises ArgumentNullException
		// rather than a NullReferenceException.
		if (data == null) throw new ArgumentNullException(nameof(data));

		// The object is validated only here, at creation; every other ReceiptItem is copied from
		// one already built this way.
		ValidationResult results = data.Validate();
		if (results.HasErrors)
		{
			// Only the first failure reaches the exception message, so a caller fixing several
			// faults sees them one at a time.
			MemberValidationFailure failure = results.Errors.First();
			throw new ArgumentException($"{failure.Message}.", nameof(data));
		}

		// References are cloned so that later edits to the mutable data object cannot change this
		// item.
		Type = data.Type;
		Name = data.Name?.DeepClone();
		UnitPrice = data.UnitPrice;
		// Price is taken as given, not recomputed; only the parameter constructor derives it, e.g.
		// unit price 2.50 and quantity 3 give a Price of 7.50.
		Price = data.Price!;
		Quantity = data.Quantity!;
		ReferenceReceiptId = data.ReferenceReceiptId?.DeepClone();
		VatRate = data.VatRate!;
		SpecialRegulation = data.SpecialRegulation;
		Seller = data.Seller?.DeepClone();
		VoucherNumber = data.VoucherNumber?.DeepClone();
		// Description is duplicated through Copy, not DeepClone.
		Description = data.Description?.Copy();
	}

	/// <summary>
	/// Creates a new instance having the same values of <paramref name="item"/>.
	/// </summary>
	/// <param name="item">Source of the copying.</param>
	/// <exception cref="ArgumentNullException">When <paramref name="item"/> is null.</exception>
	/// <exception cref="ArgumentException">When any of <paramref name="item"/> items are null or invalid.</exception>
	public ReceiptItem(ReceiptItem item)
	{
		// No validation here, since the source item already passed it when it was built.
		if (item == null) throw new ArgumentNullException(nameof(item));

		Type = item.Type;
		Name = item.Name?.DeepClone();
		Price = item.Price;
		UnitPrice = item.UnitPrice;
		Quantity = item.Quantity;
		// ReferenceReceiptId, Seller and VoucherNumber are assigned, not cloned, so the copy holds
		// the same objects as the source.
		ReferenceReceiptId = item.ReferenceReceiptId;
		VatRate = item.VatRate;
		SpecialRegulation = item.SpecialRegulation;
		Seller = item.Seller;
		VoucherNumber = item.VoucherNumber;
		Description = item.Description?.Copy();
	}

	/// <summary>
	/// Type of a transaction.
	/// </summary>
	public ReceiptItemType Type { get; }

	/// <summary>
	/// Name or description of a physical item, sold product or a provided service.
	/// </summary>
	public ReceiptItemName Name { get; }

	/// <summary>
	/// Price amount in the represented transaction, quantity of the item multiplied by unit price.
	/// </summary>
	public Amount Price { get; }

	/// <summary>
	/// Unit price amount including tax and discounts.
	/// </summary>
	public UnitPriceAmount UnitPrice { get; }

	/// <summary>
	/// Quantity of this item instance.
	/// </summary>
	public Quantity Quantity { get; }

	/// <summary>
	/// Receipt ID can be used to represent a return sale receipt, when the <see cref="Type"/> value is <see cref="ReceiptItemType.Return"/>.
	/// </summary>
	public ReferenceReceiptId ReferenceReceiptId { get; }

	/// <summary>
	/// VAT rate of the sold product or provided service.
	/// </summary>
	public VatRate VatRate { get; }

	/// <summary>
	/// Describes why transaction does not contain any Vat, because the VAT rate is zero.
	/// </summary>
	public TaxFreeReason? SpecialRegulation { get; }

	/// <summary>
	/// Owner of this item, in case it is not the receipt owner itself.
	/// </summary>
	public Seller Seller { get; }

	/// <summary>
	/// Voucher number for archive.
	/// </summary>
	public VoucherNumber VoucherNumber { get; }

	/// <summary>
	/// Additional description or note about this item transaction.
	/// </summary>
	public ReceiptText Description { get; }

	/// <inheritdoc/>
	public override int GetHashCode()
	{
		// Hashes the same eleven members that Equals compares, so equal items give equal hashes; a
		// member added to one must be added to the other.
		HashCode hashCode = new ();
		hashCode.Add(Name);
		hashCode.Add(Price);
		hashCode.Add(Quantity);
		hashCode.Add(ReferenceReceiptId);
		hashCode.Add(Seller);
		hashCode.Add(SpecialRegulation);
		hashCode.Add(Type);
		hashCode.Add(UnitPrice);
		hashCode.Add(VatRate);
		hashCode.Add(VoucherNumber);
		hashCode.Add(Description);

		return hashCode.ToHashCode();
	}

	/// <inheritdoc/>
	public override bool Equals(object obj) => Equals(obj as ReceiptItem);
	/// <inheritdoc/>
	public bool Equals(ReceiptItem other)
	{
		// A null argument yields false; ReceiptItem defines no == operator, so this is a reference
		// test.
		if (other == null) return false;
		if (ReferenceEquals(this, other)) return true;

		// Each member is compared with its own type's == operator.
		return Name == other.Name && Price == other.Price && Quantity == other.Quantity && ReferenceReceiptId == other.ReferenceReceiptId && Seller == other.Seller && SpecialRegulation == other.SpecialRegulation && Type == other.Type && UnitPrice == other.UnitPrice && VatRate == other.VatRate && VoucherNumber == other.VoucherNumber && Description == other.Description;
	}

	/// <summary>
	/// Used by ReceiptItems.DeepClone; it goes through the copy constructor, so no validation runs.
	/// </summary>
	internal ReceiptItem Copy() => new (this);

	/// <inheritdoc/>
	public int CompareTo(object obj)
	{
		// A null argument does not match the pattern either, so it raises ArgumentException, not
		// ArgumentNullException.
		if (obj is ReceiptItem item) return CompareTo(item);
		throw new ArgumentException("Object is not an ReceiptItem.", nameof(obj));
	}
	/// <inheritdoc/>
	public int CompareTo(ReceiptItem other)
	{
		if (other == null) throw new ArgumentNullException(nameof(other));

		// The order of the members below fixes the sort order that the ReceiptItems.Equals
		// overloads rely on to ignore item order.
		int result = Name.CompareTo(other.Name);
		if (result != 0) return result;

		result = Price.CompareTo(other.Price);
		if (result != 0) return result;

		result = Quantity.CompareTo(other.Quantity);
		if (result != 0) return result;

		// For each optional member, an item that lacks it sorts before one that has it; two
		// missing values count as equal and comparison goes on.
		if (ReferenceReceiptId != null && other.ReferenceReceiptId != null)
		{
			result = ReferenceReceiptId.CompareTo(other.ReferenceReceiptId);
			if (result != 0) return result;
		}
		else if (ReferenceReceiptId != null) return 1;
		else if (other.ReferenceReceiptId != null) return -1;

		if (Seller != null && other.Seller != null)
		{
			result = Seller.CompareTo(other.Seller);
			if (result != 0) return result;
		}
		else if (Seller != null) return 1;
		else if (other.Seller != null) return -1;

		if (SpecialRegulation.HasValue)
		{
			if (other.SpecialRegulation.HasValue)
			{
				result = SpecialRegulation.Value.CompareTo(other.SpecialRegulation.Value);
				if (result != 0) return result;
			}
			else return 1;
		}
		else if (other.SpecialRegulation.HasValue) return -1;

		result = Type.CompareTo(other.Type);
		if (result != 0) return result;

		result = UnitPrice.CompareTo(other.UnitPrice);
		if (result != 0) return result;

		result = VatRate.CompareTo(other.VatRate);
		if (result != 0) return result;

		if (VoucherNumber != null && other.VoucherNumber != null)
		{
			result = VoucherNumber.CompareTo(other.VoucherNumber);
			if (result != 0) return result;
		}
		else if (VoucherNumber != null) return 1;
		else if (other.VoucherNumber != null) return -1;

		// The last member decides the result directly.
		if (Description != null && other.Description != null)
		{
			result = Description.CompareTo(other.Description);
			return result;
		}
		else if (Description != null) return 1;
		else if (other.Description != null) return -1;

		// Reached only when every compared member is equal or missing on both sides, so the result
		// is 0.
		return result;
	}
}
