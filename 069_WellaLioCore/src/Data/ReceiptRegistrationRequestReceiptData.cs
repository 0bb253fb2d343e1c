/*
 * Holds the receipt fields of a registration request and validates them through the
 * FluentValidator given to ValidatableObject. The public parameterless constructor validates with
 * all rule sets. The obsolete CreateUsingV1Validator factory validates only rules outside rule
 * sets, and both go through the private constructor. The copying constructor chains to the
 * parameterless one, so a copy gets the all-rule-sets validator before it takes each field from a
 * ReceiptRegistrationRequestReceipt.
 */
using WellaLio.Validation;
using System;

namespace WellaLio.Core.Data
{
    public sealed class ReceiptRegistrationRequestReceiptData : ValidatableObject
    {
        public ReceiptRegistrationRequestReceiptData()
            : this(Adapters.IncludeAllRuleSetsValidationStrategy.Instance)
        {
        }

        private ReceiptRegistrationRequestReceiptData(FluentValidator<ReceiptRegistrationRequestReceiptData> validator)
            : base(validator)
        {
        }

        public ReceiptRegistrationRequestReceiptData(ReceiptRegistrationRequestReceipt data)
            : this()
        {
            // This check runs after the chained constructor, so the validator is already set when
            // a null source throws ArgumentNullException.
            if (data == null) throw new ArgumentNullException(App.Text.StringTable.GetString153());

            Amount = data.Amount;
            RoundingAmount = data.RoundingAmount;

            IssueDate = data.IssueDate;
            CreateDate = data.CreateDate;

            ReceiptNumber = data.ReceiptNumber;
            // Reference-type fields go through DeepClone or Clone behind the null-conditional
            // operator, so a null source field stays null instead of throwing.
            InvoiceNumber = data.InvoiceNumber?.DeepClone();

            ParagonNumber = data.ParagonNumber;

            DIC = data.DIC?.DeepClone();
            ICDPH = data.ICDPH?.DeepClone();
            ICO = data.ICO?.DeepClone();
            Customer = data.Customer?.Clone();

            CashRegisterCode = data.CashRegisterCode?.DeepClone();

            BasicVatAmount = data.BasicVatAmount;
            ReducedVatAmount = data.ReducedVatAmount;
            TaxFreeAmount = data.TaxFreeAmount;

            ReceiptType = data.ReceiptType;

            TaxBaseBasic = data.TaxBaseBasic;
            TaxBaseReduced = data.TaxBaseReduced;

            // Items and Payments are wrapped in new collection objects built from the source
            // collections, and a null source stays null.
            Items = data.Items != null ? new ReceiptItems(data.Items) : null;
            Payments = data.Payments != null ? new ReceiptPayments(data.Payments) : null;

            HeaderText = data.HeaderText?.Clone();
            FooterText = data.FooterText?.Clone();
        }

        /// <summary>
        /// The Obsolete attribute makes every call produce a compiler warning. This factory differs
        /// from the public constructor only in its validation strategy.
        /// </summary>
        [Obsolete("Nepoužívať. Určené iba pre interné účely.")]
        public static ReceiptRegistrationRequestReceiptData CreateUsingV1Validator()
        => new ReceiptRegistrationRequestReceiptData(Adapters.IncludeRulesNotInRuleSetValidationStrategy.Instance);

        public Amount Amount { get; set; }
        public RoundingAmount RoundingAmount { get; set; }

        public DateTimeOffset IssueDate { get; set; }
        public DateTimeOffset CreateDate { get; set; }

        public ReceiptNumber ReceiptNumber { get; set; }

        public InvoiceNumber InvoiceNumber { get; set; }
        public ParagonNumber? ParagonNumber { get; set; }

        public TaxNumber DIC { get; set; }
        public VatNumber ICDPH { get; set; }
        public ICO ICO { get; set; }
        public Customer Customer { get; set; }

        public ORPCode CashRegisterCode { get; set; }
        /// <summary>
        /// There is no setter, so the value is recomputed from ReceiptType on each read. For
        /// example, ReceiptType.InvoiceParagon gives true, and any type other than Paragon or
        /// InvoiceParagon gives false.
        /// </summary>
        public bool Paragon => ReceiptType == ReceiptType.Paragon || ReceiptType == ReceiptType.InvoiceParagon;

        public Amount? BasicVatAmount { get; set; }
        public Amount? ReducedVatAmount { get; set; }
        public Amount? TaxFreeAmount { get; set; }

        public ReceiptType ReceiptType { get; set; }

        public Amount? TaxBaseBasic { get; set; }
        public Amount? TaxBaseReduced { get; set; }

        public ReceiptItems Items { get; set; }

        public CashRegisterDesignation OKP { get; set; }
        public TaxpayerSignatureCode PKP { get; set; }

        public ReceiptPayments Payments { get; set; }

        public ReceiptText HeaderText { get; set; }
        public ReceiptText FooterText { get; set; }

        internal bool HasIcdph() => ICDPH != null;
    }
}
