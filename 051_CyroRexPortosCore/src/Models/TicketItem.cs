using System;
using System.ComponentModel;
using CyroRex.Common;
using CyroRex.Data;
using CyroRex.Math;
using CyroRex.Portos.Core.Helpers;
using CyroRex.Portos.Core.Validators;
using CyroRex.Validation;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Represents a receipt ticket item.
    /// </summary>
    public sealed class TicketItem : DomainObject, IDeepCloneable<TicketItem>, IEditableObject
    {
        private bool isEditing;
        private TicketItemData data;
        private TicketItemData backupData;

        /// <summary>
        /// One validator instance is shared by all ticket items, so it must hold no per-item state.
        /// </summary>
        private static readonly TicketItemValidator validator = new TicketItemValidator();

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketItem"/> class.
        /// </summary>
        public TicketItem() : base(validator)
        {
            // All item state lives in this data object so that editing can swap whole snapshots
            // instead of copying field by field.
            data = new TicketItemData();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketItem"/> class with positive <see cref="TicketItemType"/>.
        /// </summary>
        /// <param name="ticketItemPlu">A ticket item price look-up code (PLU).</param>
        public TicketItem(TicketItemPlu ticketItemPlu) : this()
        {
            // Items built from a PLU always start as positive sales; corrections and returns are
            // created through CreateReversal instead.
            Type = TicketItemType.Positive;
            Plu = ticketItemPlu;
        }

        /// <summary>
        /// Gets or sets ticket item ID. Unique in scope of ticket i.e. assigned when ticket item is added to non-temp ticket.
        /// </summary>
        public uint? Id
        {
            get => data.Id;
            set => data.Id = value;
        }

        /// <summary>
        /// Gets or sets ticket item external ID.
        /// </summary>
        public string? ExternalId
        {
            get => data.ExternalId;
            set => data.ExternalId = value;
        }

        /// <summary>
        /// Gets or sets ticket item type.
        /// </summary>
        public TicketItemType Type
        {
            get => data.Type;
            set => data.Type = value;
        }

        /// <summary>
        /// Gets or sets a PLU.
        /// </summary>
        public TicketItemPlu? Plu
        {
            get => data.Plu;
            set => data.Plu = value;
        }

        /// <summary>
        /// Gets or sets ticket item comment.
        /// </summary>
        public string? Comment
        {
            get => data.Comment;
            set => data.Comment = value;
        }

        /// <summary>
        /// Gets or sets ticket item unit price including VAT.
        /// </summary>
        public UnitPrice UnitPrice
        {
            get => data.UnitPrice;
            set => data.UnitPrice = value;
        }

        /// <summary>
        /// Gets or sets ticket item quantity.
        /// </summary>
        public Quantity Quantity
        {
            get => data.Quantity;
            set => data.Quantity = value;
        }

        /// <summary>
        /// Gets or sets ticket item discount rate.
        /// </summary>
        public DiscountRate DiscountRate
        {
            get => data.DiscountRate;
            set => data.DiscountRate = value;
        }

        /// <summary>
        /// Gets or sets a reference fiscal ticket ID.
        /// </summary>
        public string? ReferenceFiscalTicketId
        {
            get => data.ReferenceFiscalTicketId;
            set => data.ReferenceFiscalTicketId = value;
        }

        /// <summary>
        /// Gets or sets a ticket item voucher number.
        /// </summary>
        public string? VoucherNumber
        {
            get => data.VoucherNumber;
            set => data.VoucherNumber = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the ticket item has fixed quantity that can be increased or split in UI.
        /// </summary>
        public bool IsQuantityFixed
        {
            get => data.IsQuantityFixed;
            set => data.IsQuantityFixed = value;
        }

        /// <summary>
        /// Gets or sets a ticket item course number.
        /// </summary>
        public int? CourseNumber
        {
            get => data.CourseNumber;
            set => data.CourseNumber = value;
        }

        /// <summary>
        /// Gets ticket item unit price including VAT.
        /// </summary>
        public UnitPrice UnitPriceIncludingVat => UnitPrice.IncludeVat(GetPluVatRateOrDefault());

        /// <summary>
        /// Gets ticket item unit price including VAT with ticket item discount applied specified.
        /// </summary>
        public UnitPrice UnitPriceAfterDiscountIncludingVat => GetUnitPriceVatRateTaxSummaryAfterDiscount().TotalAmount;

        /// <summary>
        /// Gets ticket item price including VAT. Exact precision.
        /// </summary>
        public Price TotalPriceIncludingVat => UnitPriceIncludingVat.ToTotalPrice(Quantity);

        /// <summary>
        /// Gets ticket item price including VAT with ticket item discount applied specified. Exact precision.
        /// </summary>
        public Price TotalPriceAfterDiscountIncludingVat => GetTotalPriceVatRateTaxSummaryAfterDiscount().TotalAmount;

        /// <summary>
        /// Gets ticket item discount price including VAT. Exact precision.
        /// </summary>
        public Price DiscountPriceIncludingVat => TotalPriceIncludingVat - TotalPriceAfterDiscountIncludingVat;

        /// <summary>
        /// Gets a value indicating whether the discount rate is not no discount.
        /// </summary>
        public bool HasDiscount => DiscountRate != DiscountRate.Zero;

        /// <summary>
        /// Gets a value indicating whether ticket item has comment associated.
        /// </summary>
        public bool HasComment => !string.IsNullOrEmpty(Comment);

        /// <summary>
        /// An item without PLU yields the default VAT rate here instead of throwing, unlike the
        /// discount paths, which go through EnsurePlu.
        /// </summary>
        private VatRate GetPluVatRateOrDefault()
        {
            return Plu?.VatInfo.Rate ?? default;
        }

        /// <summary>
        /// Starts editing the current instance by taking full snapshot (backup).
        /// </summary>
        public void BeginEdit()
        {
            // Nested BeginEdit calls are ignored, so the first snapshot stays the one CancelEdit
            // restores.
            if (isEditing)
            {
                return;
            }

            // The clone becomes the working copy and the untouched original becomes the backup, so
            // no second copy is needed on cancel. This requires Plu to be set, because the clone
            // dereferences it.
            var newData = data.DeepClone();

            // Tries to avoid memory allocation.
            isEditing = true;
            backupData = data;
            data = newData;
        }

        /// <summary>
        /// Cancels editing the current instance by restoring previously taken backup.
        /// </summary>
        public void CancelEdit()
        {
            if (!isEditing)
            {
                return;
            }

            isEditing = false;
            // Initialize copies the backup values, including the PLU, into the current working
            // data, so PLU changes made during editing are rolled back too.
            Initialize(backupData);
        }

        /// <summary>
        /// Ends editing the current instance by removing previously taken backup.
        /// </summary>
        public void EndEdit()
        {
            if (!isEditing)
            {
                return;
            }

            isEditing = false;
            // The backup is dropped so the old snapshot can be collected; it is only read again
            // after a new BeginEdit.
            backupData = null!;
        }

        /// <summary>
        /// Gets ticket item unit price including VAT with ticket item discount applied specified.
        /// </summary>
        /// <param name="ticketDiscountRate">Ticket discount rate to include in calculation.</param>
        /// <returns>Ticket item unit price including VAT with ticket item discount applied specified.</returns>
        public UnitPrice GetUnitPriceAfterDiscount(DiscountRate ticketDiscountRate = default)
        {
            var plu = EnsurePlu();
            var unitPrice = UnitPrice;

            // Items whose PLU disallows discount ignore both the item and the ticket rate and keep
            // the full unit price.
            if (plu.IsDiscountAllowed)
            {
                // Item and ticket discounts are merged into one rate by the helper before being
                // applied once, rather than being applied one after the other.
                var itemDiscountRate = DiscountRateHelper.GetCombinedDiscountRate(new[] { DiscountRate, ticketDiscountRate });
                unitPrice = unitPrice.IncludeDiscount(itemDiscountRate);
            }

            return unitPrice;
        }

        /// <summary>
        /// Gets ticket item price including VAT with ticket item discount applied specified. Exact precision.
        /// </summary>
        /// <param name="ticketDiscountRate">Ticket discount rate to include in calculation.</param>
        /// <returns>Ticket item price including VAT with ticket item discount applied specified.</returns>
        public UnitPrice GetUnitPriceAfterDiscountIncludingVat(DiscountRate ticketDiscountRate = default)
        {
            return GetUnitPriceVatRateTaxSummaryAfterDiscount(ticketDiscountRate).TotalAmount;
        }

        /// <summary>
        /// Gets ticket item price including VAT with ticket item discount applied specified. Exact precision.
        /// </summary>
        /// <param name="ticketDiscountRate">Ticket discount rate to include in calculation.</param>
        /// <returns>Ticket item price including VAT with ticket item discount applied specified.</returns>
        public Price GetTotalPriceAfterDiscountIncludingVat(DiscountRate ticketDiscountRate = default)
        {
            return GetTotalPriceVatRateTaxSummaryAfterDiscount(ticketDiscountRate).TotalAmount;
        }

        /// <summary>
        /// Gets ticket item partial price including VAT with ticket item discount applied specified. Exact precision.
        /// </summary>
        /// <param name="quantity">Quantity for which to get price.</param>
        /// <param name="ticketDiscountRate">Ticket discount rate to include in calculation.</param>
        /// <returns>Partial ticket item price including VAT with ticket item discount applied specified.</returns>
        public Price GetPartialPriceAfterDiscountIncludingVat(Quantity quantity, DiscountRate ticketDiscountRate = default)
        {
            return GetPartialPriceVatRateTaxSummaryAfterDiscount(quantity, ticketDiscountRate).TotalAmount;
        }

        private VatRateTaxSummary GetTotalPriceVatRateTaxSummaryAfterDiscount(DiscountRate ticketDiscountRate = default)
        {
            return GetPartialPriceVatRateTaxSummaryAfterDiscount(Quantity, ticketDiscountRate);
        }

        /// <summary>
        /// Gets ticket item partial price including VAT with ticket item discount applied specified. Exact precision.
        /// </summary>
        /// <param name="quantity">Quantity for which to get price.</param>
        /// <param name="ticketDiscountRate">Ticket discount rate to include in calculation.</param>
        /// <returns>Partial ticket item price including VAT with ticket item discount applied specified.</returns>
        private VatRateTaxSummary GetPartialPriceVatRateTaxSummaryAfterDiscount(
            Quantity quantity, DiscountRate ticketDiscountRate = default)
        {
            UnitPriceVatRateTaxSummary unitPriceVatRateTaxSummaryAfterDiscount =
                GetUnitPriceVatRateTaxSummaryAfterDiscount(ticketDiscountRate);

            // The discount is applied to the unit price first and the result is then multiplied by
            // quantity, so any rounding happens per unit, not on the line total.
            Price totalAmount = unitPriceVatRateTaxSummaryAfterDiscount.TotalAmount.ToTotalPrice(quantity);
            VatRate vatRate = unitPriceVatRateTaxSummaryAfterDiscount.VatRate;

            return VatRateTaxSummary.FromTotalAmount(totalAmount, vatRate);
        }

        private UnitPriceVatRateTaxSummary GetUnitPriceVatRateTaxSummaryAfterDiscount(DiscountRate ticketDiscountRate = default)
        {
            var plu = EnsurePlu();
            // Unlike GetUnitPriceAfterDiscount, this path starts from the VAT-including unit
            // price.
            var unitPrice = UnitPriceIncludingVat;

            if (plu.IsDiscountAllowed)
            {
                var itemDiscountRate = DiscountRateHelper.GetCombinedDiscountRate(new[] { DiscountRate, ticketDiscountRate });
                unitPrice = unitPrice.IncludeDiscount(itemDiscountRate);
            }

            // The VAT rate is taken from the PLU, so the summary splits the discounted gross
            // amount by that rate.
            return UnitPriceVatRateTaxSummary.FromTotalAmount(unitPrice, plu.VatInfo.Rate);
        }

        private TicketItemPlu EnsurePlu()
        {
            var plu = Plu;

            if (plu is null)
            {
                throw new InvalidOperationException("PLU is not set.");
            }

            return plu;
        }

        /// <summary>
        /// Updates the <see cref="Quantity"/> adding specified delta amount.
        /// </summary>
        /// <param name="deltaAmount">Amount which to add to existing amount. May be negative to subtract.</param>
        public void UpdateQuantity(decimal deltaAmount)
        {
            var quantity = Quantity;
            var unit = quantity.Unit;
            // The amount may drop to zero or below; no bound is checked here.
            var amount = quantity.Amount + deltaAmount;

            var newQuantity = new Quantity(amount, unit);
            Quantity = newQuantity;
        }

        /// <summary>
        /// Creates a correction ticket item for current instance.
        /// </summary>
        /// <param name="referenceFiscalTicketId">Reference fiscal ticket ID.</param>
        /// <param name="ticketDiscountRate">Overall ticket discount rate to use on current item.</param>
        /// <returns>New ticket item with reversed quantity.</returns>
        public TicketItem CreateCorrection(string referenceFiscalTicketId, DiscountRate ticketDiscountRate)
        {
            return CreateReversal(TicketItemType.Correction, referenceFiscalTicketId, ticketDiscountRate, Quantity);
        }

        /// <summary>
        /// Creates a returned ticket item for current instance.
        /// </summary>
        /// <param name="referenceFiscalTicketId">Reference fiscal ticket ID.</param>
        /// <param name="ticketDiscountRate">Overall ticket discount rate to use on current item.</param>
        /// <param name="quantity">Reversal item quantity amount.</param>
        /// <returns>New ticket item with reversed quantity.</returns>
        public TicketItem CreateReturned(string referenceFiscalTicketId, DiscountRate ticketDiscountRate, Quantity quantity)
        {
            return CreateReversal(TicketItemType.Returned, referenceFiscalTicketId, ticketDiscountRate, quantity);
        }

        /// <summary>
        /// Reversals take the combined discounted unit price as their own price and a zero discount
        /// rate, so the ticket discount is baked in once and not applied again.
        /// </summary>
        internal TicketItem CreateReversal(TicketItemType type, string referenceFiscalTicketId, DiscountRate ticketDiscountRate, Quantity quantity)
        {
            if (string.IsNullOrWhiteSpace(referenceFiscalTicketId))
            {
                throw new ArgumentException($"'{nameof(referenceFiscalTicketId)}' cannot be null or whitespace.", nameof(referenceFiscalTicketId));
            }

            if (type != TicketItemType.Correction && type != TicketItemType.Returned)
            {
                throw new ArgumentException("Correction or Returned ticket item type expected.", nameof(type));
            }

            // Only magnitudes are compared, so a returned quantity of either sign is accepted up
            // to the original size. For example, with original 3, a return of -2 or 2 passes and 4
            // throws.
            if (quantity.Abs() > Quantity.Abs())
            {
                throw new ArgumentException($"Reversal item quantity must not be greater than original quantity.", nameof(type));
            }

            // The reversal carries the opposite sign of the given quantity, so a positive 2
            // becomes -2 on the returned item.
            var reversedQuantity = -quantity;
            // Throws when Plu is not set, before any item is built.
            var unitPriceAfterDiscount = GetUnitPriceAfterDiscount(ticketDiscountRate);

            // Original ticket item may already have some discount which shall be replaced by ticket discount.
            var reversedDiscountRate = Models.DiscountRate.Zero;

            // Use new instance since user might change udata later on original ticket item.
            var reversedTicketItem = new TicketItem
            {
                Comment = Comment,
                CourseNumber = CourseNumber,
                DiscountRate = reversedDiscountRate,
                Id = null,
                ExternalId = null,
                IsQuantityFixed = IsQuantityFixed,
                Plu = Plu.DeepClone(),
                Quantity = reversedQuantity,
                ReferenceFiscalTicketId = referenceFiscalTicketId,
                Type = type,
                UnitPrice = unitPriceAfterDiscount,
                VoucherNumber = null,
            };

            return reversedTicketItem;
        }

        /// <summary>
        /// Splits the current instance by quantity amount specified.
        /// </summary>
        /// <param name="quantityAmount">Ticket item quantity after splitting.</param>
        /// <returns>New splitted item.</returns>
        public TicketItem Split(decimal quantityAmount)
        {
            var quantityUnit = Quantity.Unit;
            var quantity = new Quantity(quantityAmount, quantityUnit);
            return Split(quantity);
        }

        /// <summary>
        /// Splits the current instance by quantity specified.
        /// </summary>
        /// <param name="quantity">Ticket item quantity after splitting.</param>
        /// <returns>New splitted item.</returns>
        public TicketItem Split(Quantity quantity)
        {
            // Handle negative quantities.
            int sign = Quantity.Amount < 0 ? -1 : 1;
            // The remainder is computed before validation but only assigned after it passes, so an
            // invalid split leaves the item unchanged.
            var splitQuantity = Quantity - quantity;
            // Multiplying by the sign of the current amount makes both values positive for
            // negative items. For example, current -5 split by -2 gives 2 against a maximum of 5.
            decimal absQuantityAmount = quantity.Amount * sign;
            decimal absMaxQuantityAmount = Quantity.Amount * sign;

            // Quantity may be split only into discreet value not greater than current quantity.
            if (absQuantityAmount <= 0 || absQuantityAmount > absMaxQuantityAmount)
            {
                var message = $"Invalid split quantity. Item with quantity {Quantity.Amount} cannot be split by quantity {quantity.Amount}.";
                throw new ArgumentOutOfRangeException(nameof(quantity), message);
            }

            // The remainder must be set before cloning; the clone then gets the requested quantity
            // and no Id, since Id is assigned only when the item is added to a ticket.
            Quantity = splitQuantity;

            var newTicketItem = DeepClone();
            newTicketItem.Id = null;
            newTicketItem.Quantity = quantity;

            return newTicketItem;
        }

        /// <summary>
        /// Deeply clones current instance.
        /// </summary>
        /// <returns>Cloned instance.</returns>
        public TicketItem DeepClone()
        {
            // Cloning goes through the data, which also deep-clones the PLU, so the copy shares no
            // mutable PLU with this item.
            var cloneData = data.DeepClone();
            return Create(cloneData);
        }

        private static TicketItem Create(TicketItemData ticketItemData)
        {
            if (ticketItemData is null)
            {
                throw new ArgumentNullException(nameof(ticketItemData));
            }

            // The constructor sets Type to Positive and assigns the PLU; Initialize then
            // overwrites Type with the copied value.
            var ticketItem = new TicketItem(ticketItemData.Plu);
            ticketItem.Initialize(ticketItemData);
            return ticketItem;
        }

        private void Initialize(TicketItemData ticketItemData)
        {
            if (ticketItemData is null)
            {
                throw new ArgumentNullException(nameof(ticketItemData));
            }

            Id = ticketItemData.Id;
            Plu = ticketItemData.Plu;
            ExternalId = ticketItemData.ExternalId;
            Type = ticketItemData.Type;
            Comment = ticketItemData.Comment;
            UnitPrice = ticketItemData.UnitPrice;
            Quantity = ticketItemData.Quantity;
            DiscountRate = ticketItemData.DiscountRate;
            ReferenceFiscalTicketId = ticketItemData.ReferenceFiscalTicketId;
            VoucherNumber = ticketItemData.VoucherNumber;
            IsQuantityFixed = ticketItemData.IsQuantityFixed;
            CourseNumber = ticketItemData.CourseNumber;
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        /// <summary>
        /// Gets a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash follows the current data, so it changes whenever any field changes,
            // including while editing; items must not be mutated while they are keys in a hash set
            // or dictionary.
            return data.GetHashCode();
        }

        private sealed class TicketItemData : IDeepCloneable<TicketItemData>, IEquatable<TicketItemData>
        {
            public uint? Id { get; set; }

            public string? ExternalId { get; set; }

            public TicketItemType Type { get; set; }

            public TicketItemPlu? Plu { get; set; }

            public string? Comment { get; set; }

            public UnitPrice UnitPrice { get; set; }

            public Quantity Quantity { get; set; }

            public DiscountRate DiscountRate { get; set; }

            public string? ReferenceFiscalTicketId { get; set; }

            public string? VoucherNumber { get; set; }

            public bool IsQuantityFixed { get; set; }

            public int? CourseNumber { get; set; }

            public TicketItemData DeepClone()
            {
                // Can only dereference nullable reference type when the member container is instantiated.
                TicketItemPlu ticketItemPlu = Plu!.DeepClone();

                return new TicketItemData
                {
                    Id = Id,
                    ExternalId = ExternalId,
                    Type = Type,
                    Plu = ticketItemPlu,
                    Comment = Comment,
                    UnitPrice = UnitPrice,
                    Quantity = Quantity,
                    DiscountRate = DiscountRate,
                    ReferenceFiscalTicketId = ReferenceFiscalTicketId,
                    VoucherNumber = VoucherNumber,
                    IsQuantityFixed = IsQuantityFixed,
                    CourseNumber = CourseNumber,
                };
            }

            public override int GetHashCode()
            {
                var hashCode = new HashCode();
                hashCode.Add(Id);
                hashCode.Add(ExternalId);
                hashCode.Add(Type);
                hashCode.Add(Plu);
                hashCode.Add(Comment);
                hashCode.Add(UnitPrice);
                hashCode.Add(Quantity);
                hashCode.Add(DiscountRate);
                hashCode.Add(ReferenceFiscalTicketId);
                hashCode.Add(VoucherNumber);
                hashCode.Add(IsQuantityFixed);
                hashCode.Add(CourseNumber);
                return hashCode.ToHashCode();
            }

            public override bool Equals(object? obj)
            {
                return obj is TicketItemData second && Equals(second);
            }

            public bool Equals(TicketItemData? other)
            {
                return Equals(this, other);
            }

            public static bool Equals(TicketItemData? first, TicketItemData? second)
            {
                if (ReferenceEquals(first, second))
                {
                    return true;
                }

                if (first is null || second is null)
                {
                    return false;
                }

                // PLU is compared with ==, which for this type may be a reference comparison, so
                // cloned data with an equal but distinct PLU may not be equal.
                return first.Id == second.Id
                       && first.ExternalId == second.ExternalId
                       && first.Type == second.Type
                       && first.Plu == second.Plu
                       && first.Comment == second.Comment
                       && first.UnitPrice == second.UnitPrice
                       && first.Quantity == second.Quantity
                       && first.DiscountRate == second.DiscountRate
                       && first.ReferenceFiscalTicketId == second.ReferenceFiscalTicketId
                       && first.VoucherNumber == second.VoucherNumber
                       && first.IsQuantityFixed == second.IsQuantityFixed
                       && first.CourseNumber == second.CourseNumber;
            }

            public static bool operator ==(TicketItemData? first, TicketItemData? second)
            {
                return Equals(first, second);
            }

            public static bool operator !=(TicketItemData? first, TicketItemData? second)
            {
                return !Equals(first, second);
            }

            object IDeepCloneable.DeepClone()
            {
                return DeepClone();
            }
        }
    }
}
