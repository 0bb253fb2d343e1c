using Adapters;
using App.Text;
using WellaLio.Validation;
using System;

namespace WellaLio.Core.Data
{
    /// <summary>
    /// Represents a receipt item data.
    /// </summary>
    public sealed class ReceiptItemData : ValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptItemData"/> class.
        /// </summary>
        public ReceiptItemData()
            : base(ReceiptItemDataValidator.Instance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiptItemData"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is <c>null</c>.</exception>
        public ReceiptItemData(ReceiptItem item)
            : base(ReceiptItemDataValidator.Instance)
        {
            // A null source is rejected before any property is set.
            if (item == null)
                throw new ArgumentNullException(StringTable.GetString156());

            // Reference-typed parts are deep-cloned, so editing this data object leaves the source
            // item untouched. Price is copied rather than recomputed, so changing UnitPrice or
            // Quantity here does not update Price.
            Type = item.Type;
            Name = item.Name?.DeepClone();
            Price = item.Price;
            UnitPrice = item.UnitPrice;
            Quantity = item.Quantity;
            VatRate = item.VatRate;
            ReferenceReceiptId = item.ReferenceReceiptId?.DeepClone();
            SpecialRegulation = item.SpecialRegulation;
            Seller = item.Seller?.DeepClone();
            VoucherNumber = item.VoucherNumber?.DeepClone();
            Description = item.Description?.Duplicate();
        }


        #region Properties

        /// <summary>
        /// Gets or sets the type of the item.
        /// </summary>
        public ReceiptItemType Type { get; set; }

        /// <summary>
        /// Gets or sets the item name.
        /// </summary>
        public ReceiptItemName Name { get; set; }

        /// <summary>
        /// Gets or sets the price in EUR including VAT.
        /// <para>
        /// Russian: Сумма (Результат умножения Цена за единицу без НДС на Количество товара или услуги).
        /// </para>
        /// </summary>
        public Amount Price { get; set; }

        /// <summary>
        /// Gets or sets the unit price VAT exclusive.
        /// <para>
        /// Russian: Цена за единицу без НДС.
        /// </para>
        /// </summary>
        public UnitPriceAmount UnitPrice { get; set; }

        /// <summary>
        /// Gets or sets the quantity - amount in decimal units and its unit of measure.
        /// </summary>
        public Quantity Quantity { get; set; }

        /// <summary>
        /// Gets or sets the VAT rate in percent.
        /// </summary>
        public VatRate VatRate { get; set; }

        /// <summary>
        /// Gets or sets the referenced receipt identifier.
        /// Can be <c>null</c> if receipt type is <see cref="ReceiptItemType.Sale"/>.
        /// </summary>
        public ReferenceReceiptId ReferenceReceiptId { get; set; }

        /// <summary>
        /// Gets or sets the special regulation tax-free reason.
        /// Can be <c>null</c>.
        /// </summary>
        public TaxFreeReason? SpecialRegulation { get; set; }

        /// <summary>
        /// Gets or sets the seller of the vouchers/tickets.
        /// Can be <c>null</c> if receipt type is <see cref="ReceiptItemType.Sale"/>.
        /// </summary>
        public Seller Seller { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of the voucher/ticket.
        /// Can be <c>null</c> if receipt type is <see cref="ReceiptItemType.Sale"/>.
        /// </summary>
        public VoucherNumber VoucherNumber { get; set; }

        /// <summary>
        /// Gets or sets the optional item description.
        /// </summary>
        public ReceiptText Description { get; set; }

        #endregion

        /// <summary>
        /// Performs an implicit conversion from <see cref="ReceiptItemData"/> to <see cref="ReceiptItem"/>.
        /// </summary>
        /// <param name="data">The receipt item data.</param>
        public static implicit operator ReceiptItem(ReceiptItemData data) => new ReceiptItem(data);
    }
}
