/*
 * Defines the JSON request objects for receipts, addresses, quantities and receipt items, each
 * paired with a FluentValidation validator reachable through a static Instance. DTOs are built
 * from domain models through their constructors and turned back into models through ToModel. The
 * validators build on each other: the paragon receipt validator inherits the shared receipt rules
 * from ReceiptBaseDTOValidator and hands the customer, each item and each payment to those types'
 * own Instance validators. The payment rules run only when payments are present.
 */
using FluentValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using WellaLio.API.Validators;
using System;
using System.Globalization;

namespace WellaLio.API.DTOs
{
    /// <summary>
    /// The base constructor runs first, so the cash register, receipt type and header/footer rules
    /// are registered before the paragon-specific ones.
    /// </summary>
    public sealed class ParagonReceiptDTOValidator : ReceiptBaseDTOValidator<ParagonReceiptDTO>
    {
        public ParagonReceiptDTOValidator() : base()
        {
            RuleFor(m => m.ParagonNumber).Must(ParagonNumber.IsValid);
            // Customer is optional; its rules apply only when an object was sent.
            RuleFor(m => m.Customer).SetValidator(m => CustomerDTOValidator.Instance).When(m => m.Customer != null);
            // The item count rule is delegated to Validators.ItemsCount, which receives the rule
            // builder for Items.
            Validators.ItemsCount(RuleFor(m => m.Items));
            RuleForEach(m => m.Items).SetValidator(ReceiptItemDTOValidator.Instance).When(m => m.Items != null);
            // The message shows the allowed range by formatting -0.04 and 0.04 in the current
            // culture; the check itself is RoundingAmount.IsValid.
            RuleFor(m => m.RoundingAmount).Must(RoundingAmount.IsValid)
                .WithMessage(string.Format(CultureInfo.CurrentCulture, Resources.ValidationMessages.RoundingAmountRangeFormat, -0.04m, 0.04m));
            // The count must be strictly below 500, so 499 payments pass and 500 fail; a null or
            // empty list skips this rule.
            RuleFor(m => m.Payments).Must(m => m.Count < 500).WithMessage(Resources.ValidationMessages.MaxPaymentsCountExceeded)
                .When(m => m.Payments != null && m.Payments.Count > 0);
            RuleForEach(m => m.Payments).SetValidator(ReceiptPaymentDTOValidator.Instance).When(m => m.Payments != null && m.Payments.Count > 0);
            // Payments must cover the items total plus rounding: items totalling 10.00 with
            // rounding -0.02 need payments of at least 9.98. Both collections must be non-null,
            // and payments non-empty, before either sum is computed.
            RuleFor(m => m.Payments).Must((receipt, payments) =>
                payments.GetTotalAmount() >= receipt.Items.GetTotalAmount() + receipt.RoundingAmount)
                .WithMessage(Resources.ValidationMessages.PaymentsTotalAmountMustBeAboveReceiptAmount)
                .When(m => m.Items != null && m.Payments != null && m.Payments.Count > 0);
        }

        /// <summary>
        /// One shared instance, reused by every caller instead of building the rule set again.
        /// </summary>
        public static ParagonReceiptDTOValidator Instance { get; } = new ParagonReceiptDTOValidator();
    }

    [JsonObject(MemberSerialization.OptIn)]
    public sealed class PhysicalAddressDTO : LocationDTO
    {
        public PhysicalAddressDTO() : base() { }

        /// <summary>
        /// Copies every address field, and a null model throws ArgumentNullException.
        /// </summary>
        public PhysicalAddressDTO(PhysicalAddress address) : this()
        {
            _ = address ?? throw new ArgumentNullException(nameof(address));
            StreetName = address.StreetName;
            Municipality = address.Municipality;
            BuildingNumber = address.BuildingNumber;
            PostalCode = address.PostalCode;
            PropertyRegistrationNumber = address.PropertyRegistrationNumber;
        }

        /// <summary>
        /// Required.Always makes Json.NET reject input where this property is missing or null.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string StreetName { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string Municipality { get; set; }

        /// <summary>
        /// Required.Default lets the property be left out, leaving it null.
        /// </summary>
        [JsonProperty(Required = Required.Default)]
        public string BuildingNumber { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string PostalCode { get; set; }

        [JsonProperty(Required = Required.Default)]
        public long? PropertyRegistrationNumber { get; set; }

        public PhysicalAddress ToModel() => new(StreetName, Municipality, BuildingNumber, PostalCode, PropertyRegistrationNumber);

        /// <summary>
        /// Builds the address model first and wraps it in a Location.
        /// </summary>
        public override Location ToLocation() => new(ToModel());
    }

    public sealed class PhysicalAddressDTOValidator : Validation.FluentValidator<PhysicalAddressDTO>
    {
        public PhysicalAddressDTOValidator() : base()
        {
            // With Cascade Stop, a null or empty street name fails NotEmpty and the format check
            // is never reached.
            RuleFor(m => m.StreetName).Cascade(CascadeMode.Stop).NotEmpty().Must(m => PhysicalAddress.IsStreetNameValid(m))
                .WithMessage(Resources.ValidationMessages.InvalidFormat);

            RuleFor(m => m.Municipality).Cascade(CascadeMode.Stop).NotEmpty().Must(m => PhysicalAddress.IsMunicipalityValid(m))
                .WithMessage(Resources.ValidationMessages.InvalidFormat);

            // Runs only when a building number is sent; an empty string then fails NotEmpty, and
            // without Cascade Stop the format check also runs.
            RuleFor(m => m.BuildingNumber).NotEmpty().Must(m => PhysicalAddress.IsBuildingNumberValid(m))
                .When(m => m.BuildingNumber != null).WithMessage(Resources.ValidationMessages.InvalidFormat);

            // Both null and empty postal codes skip the check, so "" is accepted.
            RuleFor(m => m.PostalCode).Cascade(CascadeMode.Stop).Must(m => PhysicalAddress.IsPostalCodeValid(m))
                .When(m => !string.IsNullOrEmpty(m.PostalCode)).WithMessage(Resources.ValidationMessages.InvalidFormat);

            // Uses the default message, since no WithMessage is set.
            RuleFor(m => m.PropertyRegistrationNumber).Cascade(CascadeMode.Stop).Must(m => PhysicalAddress.IsPropertyRegistrationNumberValid(m))
                .When(m => m.PropertyRegistrationNumber != null);
        }

        public static PhysicalAddressDTOValidator Instance { get; } = new PhysicalAddressDTOValidator();
    }

    [JsonObject(MemberSerialization.OptIn)]
    public sealed class QuantityDTO
    {
        public QuantityDTO() { }

        public QuantityDTO(Quantity quantity) : this()
        {
            Amount = quantity.Amount;
            Unit = quantity.Unit;
        }

        [JsonProperty(Required = Required.Always)]
        public decimal Amount { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string Unit { get; set; }

        /// <summary>
        /// A null unit selects the one-argument constructor, so no unit is passed to the model.
        /// </summary>
        public Quantity ToModel() => Unit == null ? new(Amount) : new(Amount, Unit);
    }

    public sealed class QuantityDTOValidator : Validation.FluentValidator<QuantityDTO>
    {
        public QuantityDTOValidator() : base()
        {
            RuleFor(m => m.Amount).Cascade(CascadeMode.Stop).NotNull().Must(Quantity.IsAmountValid);
            RuleFor(m => m.Unit).Cascade(CascadeMode.Stop).Must(Quantity.IsUnitValid).When(m => m.Unit != null);
        }

        public static QuantityDTOValidator Instance { get; } = new QuantityDTOValidator();
    }

    [JsonObject(MemberSerialization.OptIn)]
    public abstract class ReceiptBaseDTO : RegistrationRequestDataDTO
    {
        protected ReceiptBaseDTO() : base() { }

        /// <summary>
        /// Each concrete receipt DTO maps itself to its own ReceiptBase model.
        /// </summary>
        internal abstract ReceiptBase ToModel();

        [JsonProperty(Required = Required.Default)]
        public ReceiptType ReceiptType { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string HeaderText { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string FooterText { get; set; }
    }

    public abstract class ReceiptBaseDTOValidator<T> : Validation.FluentValidator<T>
        where T : ReceiptBaseDTO
    {
        protected ReceiptBaseDTOValidator() : base()
        {
            // CashRegisterCode must be exactly 16 or 17 digits: sixteen digits pass, while fifteen
            // digits or any letter fail. A null value stops the chain before Matches.
            RuleFor(m => m.CashRegisterCode).Cascade(CascadeMode.Stop).NotNull().Matches(@"^[0-9]{16,17}$");
            // Rejects numeric values that are not defined members of ReceiptType.
            RuleFor(m => m.ReceiptType).IsInEnum();
            // Header and footer text are optional; when sent, they must pass ReceiptText.IsValid.
            RuleFor(m => m.HeaderText).Must(ReceiptText.IsValid).When(m => m.HeaderText != null);
            RuleFor(m => m.FooterText).Must(ReceiptText.IsValid).When(m => m.FooterText != null);
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public sealed class ReceiptItemDTO
    {
        public ReceiptItemDTO() { }

        /// <summary>
        /// Null items throw; the seller is converted before any field is assigned.
        /// </summary>
        public ReceiptItemDTO(ReceiptItem item) : this()
        {
            _ = item ?? throw new ArgumentNullException(nameof(item));
            var seller = item.Seller == null ? null : new SellerDTO(item.Seller);
            Type = item.Type;
            Name = item.Name;
            Price = item.Price;
            UnitPrice = item.UnitPrice;
            // Wraps the model quantity in its own QuantityDTO.
            Quantity = new(item.Quantity);
            ReferenceReceiptId = item.ReferenceReceiptId;
            VatRate = item.VatRate;
            SpecialRegulation = item.SpecialRegulation;
            VoucherNumber = item.VoucherNumber;
            Seller = seller;
            Description = item.Description;
        }

        [JsonProperty(Required = Required.Always)]
        public ReceiptItemType Type { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty(Required = Required.Always)]
        public decimal Price { get; set; }

        [JsonProperty(Required = Required.Always)]
        public decimal UnitPrice { get; set; }

        [JsonProperty(Required = Required.Always)]
        public QuantityDTO Quantity { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string ReferenceReceiptId { get; set; }

        [JsonProperty(Required = Required.Default)]
        public decimal? VatRate { get; set; }

        [JsonProperty(Required = Required.Default)]
        public TaxFreeReason? SpecialRegulation { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string VoucherNumber { get; set; }

        [JsonProperty(Required = Required.Default)]
        public SellerDTO Seller { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string Description { get; set; }

        /// <summary>
        /// Quantity.ToModel is called without a null check; deserialized input always has a
        /// Quantity, because Required.Always rejects a missing or null value. Seller stays null
        /// when absent.
        /// </summary>
        public ReceiptItem ToModel()
        {
            var seller = Seller?.ToModel();
            return new ReceiptItem(new ReceiptItemData()
            {
                Type = Type,
                Name = Name,
                Price = Price,
                UnitPrice = UnitPrice,
                Quantity = Quantity.ToModel(),
                ReferenceReceiptId = ReferenceReceiptId,
                VatRate = VatRate,
                SpecialRegulation = SpecialRegulation,
                VoucherNumber = VoucherNumber,
                Seller = seller,
                Description = Description
            });
        }
    }
}
