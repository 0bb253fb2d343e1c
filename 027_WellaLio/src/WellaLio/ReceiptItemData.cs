using WellaLio.Core.Data;
namespace WellaLio;

using Utilities;

/// <summary>
/// Represents a mutable object that can be used to create a <see cref="ReceiptItem"/>.
/// These values should not be negative in ordinary receipts.
/// </summary>
public sealed class ReceiptItemData : Validation.ValidatableObject
{
	/// <summary>
	/// Creates a new empty instance.
	/// </summary>
	public ReceiptItemData() : base(ReceiptItemDataValidator.Instance)
	{ }

	/// <summary>
	/// Creates a new instance with values of <paramref name="item"/>.
	/// </summary>
	/// <param name="item">Source of the copying.</param>
	/// <exception cref="ArgumentNullException">When <paramref name="item"/> is null.</exception>
	public ReceiptItemData(ReceiptItem item) : base(ReceiptItemDataValidator.Instance)
	{
		// ArgumentNullException for a null item, before any member is read.
		if (item == null) throw new ArgumentNullException(nameof(item));

		// References are cloned so that editing this data cannot alter the source item.
		Type = item.Type;
		Name = item.Name?.DeepClone();
		// Price is copied as stored; changing UnitPrice or Quantity afterwards leaves it unchanged
		// unless Price is set too.
		Price = item.Price;
		UnitPrice = item.UnitPrice;
		Quantity = item.Quantity;
		VatRate = item.VatRate;
		ReferenceReceiptId = item.ReferenceReceiptId?.DeepClone();
		SpecialRegulation = item.SpecialRegulation;
		Seller = item.Seller?.DeepClone();
		VoucherNumber = item.VoucherNumber?.DeepClone();
		Description = item.Description?.Copy();
	}

	/// <summary>
	/// Type of a transaction.
	/// </summary>
	public ReceiptItemType Type { get; set; }

	/// <summary>
	/// Name or description of a physical item, sold product or a provided service.
	/// </summary>
	public ReceiptItemName Name { get; set; }

	/// <summary>
	/// Price amount in the represented transaction, quantity of the item multiplied by unit price.
	/// </summary>
	public Amount Price { get; set; }

	/// <summary>
	/// Unit price amount including tax and discounts.
	/// </summary>
	public UnitPriceAmount UnitPrice { get; set; }

	/// <summary>
	/// Quantity of this item instance.
	/// </summary>
	public Quantity Quantity { get; set; }

	/// <summary>
	/// VAT rate of the sold product or provided service.
	/// </summary>
	public VatRate VatRate { get; set; }

	/// <summary>
	/// Receipt ID can be used to represent a return sale receipt, when the <see cref="Type"/> value is <see cref="ReceiptItemType.Return"/>.
	/// </summary>
	public ReferenceReceiptId ReferenceReceiptId { get; set; }

	/// <summary>
	/// Describes why transaction does not contain any Vat, because the VAT rate is zero.
	/// </summary>
	public TaxFreeReason? SpecialRegulation { get; set; }

	/// <summary>
	/// Owner of this item, in case it is not the receipt owner itself.
	/// </summary>
	public Seller Seller { get; set; }

	/// <summary>
	/// Voucher number for archive.
	/// </summary>
	public VoucherNumber VoucherNumber { get; set; }

	/// <summary>
	/// Additional description or note about this item transaction.
	/// </summary>
	public ReceiptText Description { get; set; }

	/// <summary>
	/// Defines an implicit conversion of <paramref name="data"/> to <see cref="ReceiptItem"/> type.
	/// </summary>
	/// <param name="data">Data source of the conversion.</param>
	public static implicit operator ReceiptItem(ReceiptItemData data) => new (data);
}
