/*
 * Represents one stock transfer document. It holds header data (parties, users, dates, payment
 * symbols and a transfer-wide discount rate) and a list of items whose prices are summed into
 * document totals. Every property setter goes through the base class's SetValue, and the base is
 * given one shared static validator. Totals are not stored but computed on each read: purchase
 * totals sum the items' purchase differences with null counted as zero, and retail netto totals
 * pass DiscountRate down to each item. Closed state is derived from ClosedBy and ClosedAt, which
 * must be set or cleared together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.Math;
using CyroRex.Math.Extensions;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class StockTransfer : VersionableModel<string>
    {
        /// <summary>
        /// One validator instance is shared by every StockTransfer and handed to the base
        /// constructor.
        /// </summary>
        private static readonly StockTransferValidator validator = new StockTransferValidator();
        
        private string id;
        private StockTransferType type;
        private StockTransferItems items;
        private StockTransferPayments payments;
        private StockTransferCompanyInfo company;
        private StockTransferCompanyInfo partner;
        private UserInfo createdBy;
        private DateTime createdAt;
        private UserInfo closedBy;
        private DateTime? closedAt;
        private DateTime? dueDate;
        private string documentNumber;
        private DateTime documentDate;
        private DateTime? deliveryDate;
        private string variableSymbol;
        private string constantSymbol;
        private string specificSymbol;
        private string note;
        private StockTransferDeliveryType deliveryType;
        private StockTransferPaymentType paymentType;
        private string currencyLabel;
        /// <summary>
        /// Transfer-wide discount rate; the retail netto totals pass it to every item.
        /// </summary>
        private decimal discountRate;
        private Dictionary<string, string> meta;
        
        public StockTransfer() : base(validator)
        {
            // Items, payments and meta start as empty collections, so a new transfer has no items
            // rather than a null list; company, partner and the users stay null until assigned.
            this.items = new StockTransferItems();
            this.payments = new StockTransferPayments();
            this.meta = new Dictionary<string, string>();
        }

        [Key]
        public string Id
        {
            get => this.id;
            set => this.SetValue(ref this.id, value);
        }

        public StockTransferType Type
        {
            get => this.type;
            set => this.SetValue(ref this.type, value);
        }

        public StockTransferItems Items
        {
            get => this.items;
            set => this.SetValue(ref this.items, value);
        }

        public StockTransferPayments Payments
        {
            get => this.payments;
            set => this.SetValue(ref this.payments, value);
        }

        public StockTransferCompanyInfo Company
        {
            get => this.company;
            set => this.SetValue(ref this.company, value);
        }

        public StockTransferCompanyInfo Partner
        {
            get => this.partner;
            set => this.SetValue(ref this.partner, value);
        }

        public UserInfo CreatedBy
        {
            get => this.createdBy;
            set => this.SetValue(ref this.createdBy, value);
        }

        public DateTime CreatedAt
        {
            get => this.createdAt;
            set => this.SetValue(ref this.createdAt, value);
        }

        public UserInfo ClosedBy
        {
            get => this.closedBy;
            set => this.SetValue(ref this.closedBy, value);
        }

        public DateTime? ClosedAt
        {
            get => this.closedAt;
            set => this.SetValue(ref this.closedAt, value);
        }

        public DateTime? DueDate
        {
            get => this.dueDate;
            set => this.SetValue(ref this.dueDate, value);
        }

        public string DocumentNumber
        {
            get => this.documentNumber;
            set => this.SetValue(ref this.documentNumber, value);
        }

        public DateTime DocumentDate
        {
            get => this.documentDate;
            set => this.SetValue(ref this.documentDate, value);
        }

        public DateTime? DeliveryDate
        {
            get => this.deliveryDate;
            set => this.SetValue(ref this.deliveryDate, value);
        }

        public string VariableSymbol
        {
            get => this.variableSymbol;
            set => this.SetValue(ref this.variableSymbol, value);
        }

        public string ConstantSymbol
        {
            get => this.constantSymbol;
            set => this.SetValue(ref this.constantSymbol, value);
        }

        public string SpecificSymbol
        {
            get => this.specificSymbol;
            set => this.SetValue(ref this.specificSymbol, value);
        }

        public string Note
        {
            get => this.note;
            set => this.SetValue(ref this.note, value);
        }

        public StockTransferDeliveryType DeliveryType
        {
            get => this.deliveryType;
            set => this.SetValue(ref this.deliveryType, value);
        }

        public StockTransferPaymentType PaymentType
        {
            get => this.paymentType;
            set => this.SetValue(ref this.paymentType, value);
        }

        public decimal DiscountRate
        {
            get => this.discountRate;
            set => this.SetValue(ref this.discountRate, value);
        }

        public string CurrencyLabel
        {
            get => this.currencyLabel;
            set => this.SetValue(ref this.currencyLabel, value);
        }

        public Dictionary<string, string> Meta
        {
            get => this.meta;
            set => this.SetValue(ref this.meta, value);
        }

        /// <summary>
        /// Checks only the partner; the own company may still be null.
        /// </summary>
        public bool HasPartner => this.partner != null;

        public bool IsClosed
        {
            get
            {
                // A state where exactly one of ClosedBy and ClosedAt is set is treated as
                // inconsistent and throws. Both set means closed and both unset means open.
                // IsOpened reads this property, so it throws in the same case.
                if ((this.ClosedBy == null) ^ (!this.ClosedAt.HasValue))
                {
                    throw new InvalidOperationException("Cannot determine whether stock transfer is closed.");
                }

                return this.ClosedAt.HasValue;
            }
        }

        public bool IsOpened => !this.IsClosed;

        /// <summary>
        /// Looks only at the item list; payments are not considered.
        /// </summary>
        public bool IsEmpty => this.items.IsNullOrEmpty();

        public Money PurchasePrice
        {
            get
            {
                // An item whose purchase difference is null contributes zero in the transfer
                // currency, so one item without a purchase price does not make the whole total
                // null.
                var zeroMoney = Money.Create(this.currencyLabel);

                var sumOrDefault = this.Items
                    .SumOrDefault(i => i.PurchasePrice ?? zeroMoney, this.CurrencyLabel);

                return sumOrDefault;
            }
        }

        public Money PurchasePriceWithoutVat
        {
            get
            {
                // Same null-as-zero rule as PurchasePrice, applied to the items' without-VAT
                // purchase differences.
                var zeroMoney = Money.Create(this.currencyLabel);
                return this.Items
                    .SumOrDefault(i => i.PurchasePriceWithoutVat ?? zeroMoney,
                        this.CurrencyLabel);
            }
        }

        public Money PurchasePriceVat
        {
            get
            {
                // Same null-as-zero rule, applied to the items' purchase VAT differences.
                var zeroMoney = Money.Create(this.currencyLabel);
                return this.Items
                    .SumOrDefault(i => i.PurchasePriceVat ?? zeroMoney, this.CurrencyLabel);
            }
        }

        /// <summary>
        /// Each item's retail brutto value is non-nullable, so no zero fallback is needed here;
        /// brutto totals never use the transfer DiscountRate.
        /// </summary>
        public Money RetailPriceBrutto => this.Items.SumOrDefault(i => i.RetailPriceBrutto, this.CurrencyLabel);

        public Money RetailPriceBruttoWithoutVat =>
            this.Items.SumOrDefault(i => i.RetailPriceBruttoWithoutVat, this.CurrencyLabel);

        public Money RetailPriceNetto
        {
            get
            {
                // The transfer rate is read once and passed to each item. An item combines it with
                // a PLU's own rate only where that PLU allows discounts.
                var stockTransferDiscountRate = this.DiscountRate;

                return this.Items.SumOrDefault(i => i.GetRetailPriceNetto(stockTransferDiscountRate),
                    this.CurrencyLabel);
            }
        }

        public Money RetailPriceNettoWithoutVat
        {
            get
            {
                var stockTransferDiscountRate = this.DiscountRate;

                // Same as RetailPriceNetto, but each item's discounted price is reduced by VAT.
                return this.Items.SumOrDefault(i => i.GetRetailPriceNettoWithoutVat(stockTransferDiscountRate),
                    this.CurrencyLabel);
            }
        }

        public Money RetailPriceNettoVat
        {
            get
            {
                var stockTransferDiscountRate = this.DiscountRate;

                // Sums each item's netto VAT, which the item derives as its netto minus its netto
                // without VAT.
                return this.Items.SumOrDefault(i => i.GetRetailPriceNettoVat(stockTransferDiscountRate),
                    this.CurrencyLabel);
            }
        }

        /// <summary>
        /// Undiscounted total minus the discounted total, including the transfer discount; for
        /// example, brutto 100 and netto 90 give 10.
        /// </summary>
        public Money DiscountAmount => this.RetailPriceBrutto - this.RetailPriceNetto;

        public Money DiscountAmountWithoutVat => this.RetailPriceBruttoWithoutVat - this.RetailPriceNettoWithoutVat;

        /// <summary>
        /// Reads only the per-PLU rates through the items, so a transfer with a nonzero
        /// DiscountRate but no PLU discounts reports false.
        /// </summary>
        public bool HasDiscount => this.Items.Any(i => i.HasDiscount);

        /// <summary>
        /// Supplies the Id property as the identifier the base class asks for.
        /// </summary>
        public override string GetId()
        {
            return this.Id;
        }

        /// <summary>
        /// Sets the document number and, if  <see cref="StockTransfer.Type"/> is <see cref="StockTransferType.Invoice"/>, the variable symbol.
        /// </summary>
        public void SetDocumentNumber(string documentNumber)
        {
            // Null and empty input are both rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(documentNumber))
            {
                throw new ArgumentNullException(nameof(documentNumber));
            }
            
            this.DocumentNumber = documentNumber;

            // Type must already be Invoice when this is called for the variable symbol to be
            // derived; changing Type afterwards does not recompute it.
            if (this.Type == StockTransferType.Invoice)
            {
                // Keeps only digit characters, so FV-12/345 becomes 12345; char.IsDigit also
                // accepts non-ASCII Unicode decimal digits.
                this.VariableSymbol = string.Join(string.Empty, documentNumber.Where(char.IsDigit));
            }
        }
    }
}
