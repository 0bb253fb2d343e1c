/*
 * A sale ticket that keeps all its state in one private TicketData object, which every public
 * property reads and writes, so editing and cloning can copy or swap that object as a whole.
 * Totals, discount and VAT figures are computed on demand from Items, Payments, DiscountRate and
 * RoundingAmount. Invoice tickets take their totals from payments instead of items. A ticket
 * starts open and is closed through Close, with the closing rules checked by
 * TryGetReasonIfCannotBeClosed. A closed ticket can produce a return or correction ticket, while
 * open copies and splits can be made from any ticket. Edits follow IEditableObject: BeginEdit,
 * then EndEdit or CancelEdit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CyroRex.Data;
using CyroRex.Math;
using CyroRex.Portos.Core.Validators;

namespace CyroRex.Portos.Core.Models
{
    public sealed class Ticket : VersionableResource, IDeepCloneable<Ticket>, IProtectedObject, IEditableObject
    {
        /// <summary>
        /// One validator instance is shared by all tickets and handed to the base constructor
        /// together with the "tickets" name.
        /// </summary>
        private static readonly TicketValidator validator = new TicketValidator();
        /// <summary>
        /// Makes BeginEdit non-nesting: a second BeginEdit during an edit returns at once and keeps
        /// the first backup.
        /// </summary>
        private bool isEditing = false;
        /// <summary>
        /// Backing store for every property. BeginEdit replaces it with a working copy, so a
        /// reference to the old object stops tracking the ticket after that call.
        /// </summary>
        private TicketData data = new TicketData();
        /// <summary>
        /// Deep copy taken by BeginEdit and read by CancelEdit. It is null before the first edit
        /// and is cleared by EndEdit.
        /// </summary>
        private TicketData? backupData;

        #region Constructors

        /// <summary>
        /// A supplied closeInfo makes the ticket start Closed, otherwise it starts Open. Open and
        /// issue dates take the current local time, the type is cash register, the purchase is
        /// walk-in, and rounding starts at zero in the given currency. Missing items or payments
        /// become empty collections.
        /// </summary>
        public Ticket(
            string currencyLabel,
            IEnumerable<TicketItem>? items = null,
            IEnumerable<TicketPayment>? payments = null,
            TicketCloseInfo? closeInfo = null)
            : base("tickets", validator)
        {
            CurrencyLabel = currencyLabel;
            State = closeInfo is null ? TicketStatus.Open : TicketStatus.Closed;
            Type = TicketType.CashRegister;
            OpenDate = DateTime.Now;
            IssueDate = OpenDate;
            Items = items is null ? new TicketItems() : new TicketItems(items);
            Payments = payments is null ? new TicketPayments() : new TicketPayments(payments);
            PurchaseType = PurchaseType.WalkIn;
            CloseInfo = closeInfo;
            RoundingAmount = new Price(0, currencyLabel);
        }

        /// <summary>
        /// Adds the device name and employee to the primary constructor, which leaves Employee
        /// unset. IsCreatedBy, OwnerName, BeginEdit and the Create methods read Employee directly,
        /// so a ticket built the other way needs Employee assigned before those are used.
        /// </summary>
        public Ticket(
            string currencyLabel,
            string originDeviceName,
            UserInfo employee)
            : this(currencyLabel)
        {
            OriginDeviceName = originDeviceName;
            Employee = employee;
        }

        #endregion

        #region Properties

        public TicketStatus State
        {
            get => data.State;
            set => data.State = value;
        }

        [Key]
        public string? Id
        {
            get => data.Id;
            set => data.Id = value;
        }

        public string? ExternalId
        {
            get => data.ExternalId;
            set => data.ExternalId = value;
        }

        public TicketType Type
        {
            get => data.Type;
            set => data.Type = value;
        }

        public string? Name
        {
            get => data.Name;
            set => data.Name = value;
        }

        public DateTime OpenDate
        {
            get => data.OpenDate;
            set => data.OpenDate = value;
        }

        public DateTime? IssueDate
        {
            get => data.IssueDate;
            set => data.IssueDate = value;
        }

        public DateTime? CloseDate
        {
            get => data.CloseDate;
            set => data.CloseDate = value;
        }

        /// <summary>
        /// Assigned only inside the class: by the constructor, Close, Initialize and CancelEdit.
        /// </summary>
        public TicketCloseInfo? CloseInfo
        {
            get => data.CloseInfo;
            private set => data.CloseInfo = value;
        }

        public PurchaseType PurchaseType
        {
            get => data.PurchaseType;
            set => data.PurchaseType = value;
        }

        public TicketLocation? Location
        {
            get => data.Location;
            set => data.Location = value;
        }

        public CustomerInfo? Customer
        {
            get => data.Customer;
            set => data.Customer = value;
        }

        public string? OriginDeviceName
        {
            get => data.OriginDeviceName;
            set => data.OriginDeviceName = value;
        }

        public UserInfo Employee
        {
            get => data.Employee;
            set => data.Employee = value;
        }

        /// <summary>
        /// The collection object is replaced only by the constructor and Initialize; other code
        /// changes its contents.
        /// </summary>
        public TicketItems Items
        {
            get => data.Items;
            private set => data.Items = value;
        }

        /// <summary>
        /// Like Items, the collection is replaced only by the constructor and Initialize.
        /// </summary>
        public TicketPayments Payments
        {
            get => data.Payments;
            private set => data.Payments = value;
        }

        public string CurrencyLabel
        {
            get => data.CurrencyLabel;
            set => data.CurrencyLabel = value;
        }

        public DiscountRate DiscountRate
        {
            get => data.DiscountRate;
            set => data.DiscountRate = value;
        }

        public Price RoundingAmount 
        {
            get => data.RoundingAmount;
            set => data.RoundingAmount = value;
        }

        public string? InvoiceNumber
        {
            get => data.InvoiceNumber;
            set => data.InvoiceNumber = value;
        }

        public uint? ParagonNumber
        {
            get => data.ParagonNumber;
            set => data.ParagonNumber = value;
        }

        public bool IsParagon
        {
            get => data.IsParagon;
            set => data.IsParagon = value;
        }

        public bool IsOpen => State == TicketStatus.Open;

        public bool IsClosed => State == TicketStatus.Closed;

        /// <summary>
        /// Invoice tickets report their payment sum as the gross total. Other tickets sum the
        /// items' gross totals, which gives a default price in CurrencyLabel when there are no
        /// items.
        /// </summary>
        public Price TotalPriceIncludingVat
        {
            get
            {
                if (Type == TicketType.Invoice)
                {
                    return PaymentsAmount;
                }

                var items = Items.ToArray();

                return items.Select(i => i.TotalPriceIncludingVat).SumOrCreateDefault(CurrencyLabel);
            }
        }

        /// <summary>
        /// For invoices the rounding is subtracted from the payments, so adding it back returns
        /// PaymentsAmount and IsPaid holds. Example: payments 100 and rounding 0.02 give 99.98, and
        /// 99.98 + 0.02 = 100. Other tickets sum their items, each priced with the ticket discount
        /// rate.
        /// </summary>
        public Price TotalPriceAfterDiscountIncludingVat
        {
            get
            {
                if (Type == TicketType.Invoice)
                {
                    return PaymentsAmount - RoundingAmount;
                }

                return SumItemsTotalPriceAfterDiscountIncludingVat();
            }
        }

        /// <summary>
        /// The amount the customer owes; IsPaid, CanClose and GetAmountToReturn all measure
        /// payments against this value.
        /// </summary>
        public Price TotalPriceAfterDiscountIncludingVatAndRounding => TotalPriceAfterDiscountIncludingVat + RoundingAmount;

        /// <summary>
        /// Includes only items whose PLU allows cashback. An item with no PLU counts as not
        /// allowed.
        /// </summary>
        internal Price CashbackItemsAmountAfterDiscountIncludingVat => SumItemsTotalPriceAfterDiscountIncludingVat(i => i.Plu?.IsCashbackAllowed ?? false);

        public decimal DiscountRateNormalized => DiscountRate.ToDecimal();

        /// <summary>
        /// Gross total minus discounted total, plus the magnitude of the discount-line items.
        /// Example: gross 100 and discounted 90 give 10, and discount lines totalling -5 add 5, for
        /// 15.
        /// </summary>
        public Price DiscountPriceIncludingVat
        {
            get
            {
                return TotalPriceIncludingVat
                    - TotalPriceAfterDiscountIncludingVat
                    + GetTotalPriceAfterDiscountIncludingVat(TicketItemType.Discount).Abs();
            }
        }

        /// <summary>
        /// Counts discount lines, plus items whose PLU allows discount when either the ticket or
        /// the item itself has a discount.
        /// </summary>
        public uint DiscountedItemsCount => (uint)Items.Count(i => i.Type == TicketItemType.Discount || (i.Plu.IsDiscountAllowed && (HasDiscount || i.HasDiscount)));

        public bool IsEmpty => Items.Count == 0;

        /// <summary>
        /// An overpayment also counts as paid, because the comparison is greater-or-equal against
        /// the rounded total.
        /// </summary>
        public bool IsPaid => PaymentsAmount >= TotalPriceAfterDiscountIncludingVatAndRounding;

        public Price PaymentsAmount
        {
            get
            {
                return Payments.SumToDomesticPriceOrDefault(m => m.Amount, CurrencyLabel);
            }
        }

        public bool HasDiscount => DiscountRate != DiscountRate.Zero;

        public bool HasCustomer => Customer is object;

        public bool HasPayments => Payments.Count > 0;

        /// <summary>
        /// The same conditions as TryGetReasonIfCannotBeClosed, expressed as a boolean; an invoice
        /// may close with no items.
        /// </summary>
        public bool CanClose => (IsEmpty is false || Type == TicketType.Invoice) && IsClosed is false && IsPaid;
        #endregion

        #region Public Methods

        /// <summary>
        /// Throws the first reason found by TryGetReasonIfCannotBeClosed as an
        /// InvalidOperationException, and returns quietly when the ticket can close.
        /// </summary>
        public void ThrowIfCannotBeClosed()
        {
            if (TryGetReasonIfCannotBeClosed(out string? reason))
            {
                throw new InvalidOperationException(reason);
            }
        }

        /// <summary>
        /// Returns true when the ticket can NOT be closed, with reason set. Checks run in this
        /// order: already closed, then empty non-invoice, then unpaid, so only the first failing
        /// rule is reported. The unpaid message is filled with the payments amount and the
        /// discounted total.
        /// </summary>
        public bool TryGetReasonIfCannotBeClosed([NotNullWhen(true)] out string? reason)
        {
            if (IsClosed)
            {
                reason = Resources.Messages.TicketIsAlreadyClosed;
            }
            else if (IsEmpty && Type != TicketType.Invoice)
            {
                reason = Resources.Messages.TicketMustNotBeEmptyToBeClosed;
            }
            else if (IsPaid is false)
            {
                reason = string.Format(
                    Resources.Messages.TicketMustBePaidToBeClosedFormat,
                    PaymentsAmount,
                    TotalPriceAfterDiscountIncludingVat);
            }
            else
            {
                reason = null;
                return false;
            }
        
            return true;
        }
        
        /// <summary>
        /// Groups items by their PLU's VAT rate and sums each group's discounted gross using the
        /// ticket discount rate. Each rate's summary is derived from that gross amount, and a
        /// ticket with no items gives a summary with no rates.
        /// </summary>
        public VatRatesTaxSummary GetVatSummary()
        {
            var currencyLabel = CurrencyLabel;
            var ticketDiscountRate = DiscountRate;

            var vatRateSummaries = Items
                .GroupBy(i => i.Plu.VatInfo.Rate)
                .Select(group =>
                {
                    var vatRate = group.Key;
                    var totalPriceAfterDiscountIncludingVat = group
                        .Select(i => i.GetTotalPriceAfterDiscountIncludingVat(ticketDiscountRate))
                        .SumOrCreateDefault(currencyLabel);

                    return VatRateTaxSummary.FromTotalAmount(totalPriceAfterDiscountIncludingVat, vatRate);
                })
                .ToList();

            return new VatRatesTaxSummary(currencyLabel, vatRateSummaries);
        }

        /// <summary>
        /// Builds a return ticket from a closed ticket. The optional selector picks the quantity
        /// for each item, and without a selector each item's own quantity is used. Payments start
        /// empty.
        /// </summary>
        public Ticket CreateReturned(
            DateTime openDate,
            string deviceName,
            TicketItemQuantitySelector? ticketItemQuantitySelector = null)
        {
            return CreateReversal(openDate, deviceName, TicketItemType.Returned, ticketItemQuantitySelector);
        }

        /// <summary>
        /// Reverses items at full quantity, replaces each payment with its reversal and negates the
        /// rounding, so a rounding of 0.02 becomes -0.02.
        /// </summary>
        public Ticket CreateCorrection(DateTime openDate, string deviceName)
        {
            var operationResultTicket = CreateReversal(openDate, deviceName, TicketItemType.Correction);

            var reversedPayments = Payments.Select(i => i.CreateReversal());

            operationResultTicket.Payments.Clear();
            operationResultTicket.Payments.AddRange(reversedPayments);
            operationResultTicket.RoundingAmount = RoundingAmount * -1;

            return operationResultTicket;
        }

        /// <summary>
        /// Shared by returns and corrections, and throws unless the ticket is closed and has close
        /// info. Each item reversal references a fiscal id: the GarleLia ticket id when present,
        /// otherwise "report number/number", e.g. "12/345". Each reversal also receives the source
        /// ticket's discount rate, while the new ticket gets DiscountRate.Zero and zero rounding.
        /// The object initializer runs after the constructor, so its Open state and cleared ids and
        /// dates are what remain.
        /// </summary>
        private Ticket CreateReversal(
            DateTime openDate,
            string deviceName,
            TicketItemType itemType,
            TicketItemQuantitySelector? ticketItemQuantitySelector = null)
        {
            var closeInfo = CloseInfo;

            if (closeInfo is null || IsClosed is false)
            {
                throw new InvalidOperationException("Ticket must be closed.");
            }

            var referenceFiscalTicketId = closeInfo.GarleLia?.TicketId
                ?? $"{closeInfo.DailySalesReportNumber}/{closeInfo.Number}";

            var ticketDiscountRate = DiscountRate;
            var items = Items
                .Select(i =>
                {
                    var quantity = ticketItemQuantitySelector == null ? i.Quantity : ticketItemQuantitySelector(i);

                    // A null quantity drops the item: the lambda returns null and
                    // OfType<TicketItem> filters nulls out.
                    return quantity.HasValue ? i.CreateReversal(itemType, referenceFiscalTicketId, ticketDiscountRate, quantity.Value) : null;
                })
                .OfType<TicketItem>();

            var newTicket = new Ticket(CurrencyLabel, items)
            {
                CloseDate = default,
                CloseInfo = null,
                CurrencyLabel = CurrencyLabel,
                Customer = Customer?.DeepClone(),
                DiscountRate = DiscountRate.Zero,
                Employee = Employee.DeepClone(),
                ExternalId = default,
                Id = default,
                InvoiceNumber = InvoiceNumber,
                IsParagon = false,
                IssueDate = default,
                Location = Location,
                Name = Name,
                OpenDate = openDate,
                RoundingAmount = Price.CreateZero(CurrencyLabel),
                OriginDeviceName = deviceName,
                ParagonNumber = default,
                PurchaseType = PurchaseType,
                State = TicketStatus.Open,
                Type = Type
            };

            return newTicket;
        }

        /// <summary>
        /// Makes a new open ticket with deep-cloned items and payments and the same discount rate.
        /// Ids, close data, issue date and paragon data are reset, and rounding keeps the
        /// constructor's zero because the initializer doesn't set it. The source may be open or
        /// closed.
        /// </summary>
        public Ticket CreateOpened(DateTime openDate, string deviceName)
        {
            var clonedItems = Items.DeepClone();
            var clonedPayments = Payments.DeepClone();

            return new Ticket(CurrencyLabel, clonedItems, clonedPayments)
            {
                CloseDate = default,
                CloseInfo = null,
                CurrencyLabel = CurrencyLabel,
                Customer = Customer?.DeepClone(),
                DiscountRate = DiscountRate,
                Employee = Employee.DeepClone(),
                Id = default,
                InvoiceNumber = InvoiceNumber,
                IsParagon = false,
                IssueDate = default,
                Location = Location,
                Name = Name,
                OpenDate = openDate,
                OriginDeviceName = deviceName,
                ParagonNumber = default,
                PurchaseType = PurchaseType,
                State = TicketStatus.Open,
                Type = Type
            };
        }

        /// <summary>
        /// Produces the same copy as CreateOpened, except that the name gets a trailing "*". A null
        /// name becomes just "*", because string concatenation treats null as empty.
        /// </summary>
        public Ticket CreateSplit(DateTime openDate, string deviceName)
        {
            var clonedItems = Items.DeepClone();
            var clonedPayments = Payments.DeepClone();

            return new Ticket(CurrencyLabel, clonedItems, clonedPayments)
            {
                CloseDate = default,
                CloseInfo = null,
                CurrencyLabel = CurrencyLabel,
                Customer = Customer?.DeepClone(),
                DiscountRate = DiscountRate,
                Employee = Employee.DeepClone(),
                Id = default,
                InvoiceNumber = InvoiceNumber,
                IsParagon = false,
                IssueDate = default,
                Location = Location,
                Name = Name + "*",
                OpenDate = openDate,
                OriginDeviceName = deviceName,
                ParagonNumber = default,
                PurchaseType = PurchaseType,
                State = TicketStatus.Open,
                Type = Type
            };
        }

        /// <summary>
        /// Rejects only a null argument and an already closed ticket; the payment and emptiness
        /// rules are enforced by ThrowIfCannotBeClosed, not here. The close date is the current
        /// local time.
        /// </summary>
        public void Close(TicketCloseInfo closeInfo)
        {
            if(closeInfo is null) throw new ArgumentNullException(nameof(closeInfo));
            if (IsClosed) throw new InvalidOperationException("Performing close operation on already closed ticket.");

            CloseDate = DateTime.Now;
            CloseInfo = closeInfo;
            State = TicketStatus.Closed;
        }

        /// <summary>
        /// An ordinal, case-sensitive comparison with the employee's user name.
        /// </summary>
        public bool IsCreatedBy(string userName)
        {
            return Employee.UserName == userName;
        }

        /// <summary>
        /// The overloads below filter items by VAT category, PLU type or item type. They either sum
        /// the discounted gross through SumItemsTotalPriceAfterDiscountIncludingVat or count the
        /// items through GetItemsCount.
        /// </summary>
        public Price GetTotalPriceAfterDiscountIncludingVat(VatCategory vatCategory)
        {
            return SumItemsTotalPriceAfterDiscountIncludingVat(i => i.Plu.VatInfo.Category == vatCategory);
        }

        public uint GetItemsCount(VatCategory vatCategory)
        {
            return GetItemsCount(i => i.Plu.VatInfo.Category == vatCategory);
        }

        public Price GetTotalPriceAfterDiscountIncludingVat(PluType pluType)
        {
            return SumItemsTotalPriceAfterDiscountIncludingVat(i => i.Plu.Type == pluType);
        }

        public Price GetTotalPriceAfterDiscountIncludingVatExcept(PluType pluType)
        {
            return SumItemsTotalPriceAfterDiscountIncludingVat(i => i.Plu.Type != pluType);
        }

        public uint GetItemsCount(PluType pluType)
        {
            return GetItemsCount(i => i.Plu.Type == pluType);
        }

        public Price GetTotalPriceAfterDiscountIncludingVat(TicketItemType ticketItemType)
        {
            return SumItemsTotalPriceAfterDiscountIncludingVat(i => i.Type == ticketItemType);
        }

        public Price GetTotalPriceAfterDiscountIncludingVatExcept(TicketItemType ticketItemType)
        {
            return SumItemsTotalPriceAfterDiscountIncludingVat(i => i.Type != ticketItemType);
        }

        public uint GetItemsCount(TicketItemType ticketItemType)
        {
            return GetItemsCount(i => i.Type == ticketItemType);
        }

        /// <summary>
        /// A null predicate means all items. Every item is priced with the ticket's current
        /// discount rate, and no matching items yield a default price in CurrencyLabel.
        /// </summary>
        private Price SumItemsTotalPriceAfterDiscountIncludingVat(Predicate<TicketItem>? predicate = null)
        {
            var items = predicate is null ? Items : Items.Where(i => predicate(i));
            var ticketDiscountRate = DiscountRate;

            return items
                .Select(i => i.GetTotalPriceAfterDiscountIncludingVat(ticketDiscountRate))
                .SumOrCreateDefault(CurrencyLabel);
        }

        /// <summary>
        /// Counts the matching items, or all items when the predicate is null.
        /// </summary>
        private uint GetItemsCount(Predicate<TicketItem>? predicate = null)
        {
            var items = predicate is null ? Items : Items.Where(i => predicate(i));

            return (uint)items.Count();
        }

        /// <summary>
        /// The result can be negative when changeable payments don't cover the remainder. Example:
        /// total 30, card 20 and cash 5 give 5 - 10 = -5. Payments are split by whether their
        /// payment type is changeable.
        /// </summary>
        public Price GetAmountToReturn()
        {
            var payments = Payments;
            var currency = CurrencyLabel;
            var totalPriceAfterDiscount = TotalPriceAfterDiscountIncludingVatAndRounding;
            var nonChangeablePaymentsAmount = payments
                .Where(p => p.PaymentType.IsChangeable is false)
                .SumToDomesticPriceOrDefault(p => p.Amount, currency);
            var changeablePaymentsAmount = payments
                .Where(p => p.PaymentType.IsChangeable)
                .SumToDomesticPriceOrDefault(p => p.Amount, currency);

            // Change comes only from changeable payments: what they cover beyond the part the
            // other payments leave unpaid. Example: total 30, card 20, cash 50 gives 50 - (30 -
            // 20) = 40. Rounding is included, as in IsPaid.
            return changeablePaymentsAmount - (totalPriceAfterDiscount - nonChangeablePaymentsAmount);
        }

        /// <summary>
        /// Merges a deep copy, so Items itself stays unmerged; the ticket discount rate is passed
        /// to Merge as a decimal.
        /// </summary>
        public TicketItems GetMergedItems()
        {
            var discountRate = DiscountRate;

            return Items.DeepClone()
                        .Merge((decimal)discountRate);
        }

        /// <summary>
        /// A ticket that isn't closed, or has no close info, is never in the report; otherwise its
        /// close info decides.
        /// </summary>
        public bool IsClosedIn(DailySalesReport dsr)
        {
            if (dsr is null) throw new ArgumentNullException(nameof(dsr));

            return IsClosed == false ? false : CloseInfo?.IsClosedIn(dsr) ?? false;
        }

        /// <summary>
        /// Shallow-copies data, then deep-copies close info, customer and employee into the working
        /// copy. Items and payments keep the same collection objects and start their own edits. The
        /// backup is deep-copied from the pre-edit object, and only then does data point at the
        /// working copy.
        /// </summary>
        public void BeginEdit()
        {
            if (isEditing is true) return;

            var newData = data.ShallowClone();
            newData.CloseInfo = newData.CloseInfo?.DeepClone();
            newData.Customer = newData.Customer?.DeepClone();
            newData.Employee = newData.Employee.DeepClone();
            newData.Items?.BeginEdit();
            newData.Payments?.BeginEdit();

            isEditing = true;
            backupData = data.DeepClone();
            data = newData;
        }

        /// <summary>
        /// Does nothing unless an edit is active. Copies the assigned fields from the backup into
        /// the working data through the properties, and has the items and payments collections undo
        /// their own edits.
        /// </summary>
        public void CancelEdit()
        {
            var backup = this.backupData;

            if (isEditing is false || backup is null) return;

            Id = backup.Id;
            Name = backup.Name;
            Location = backup.Location;
            OpenDate = backup.OpenDate;
            IssueDate = backup.IssueDate;
            CloseInfo = backup.CloseInfo;
            Customer = backup.Customer;
            OriginDeviceName = backup.OriginDeviceName;
            Employee = backup.Employee;
            CurrencyLabel = backup.CurrencyLabel;
            DiscountRate = backup.DiscountRate;
            RoundingAmount = backup.RoundingAmount;
            InvoiceNumber = backup.InvoiceNumber;
            ParagonNumber = backup.ParagonNumber;
            IsParagon = backup.IsParagon;
            Items?.CancelEdit();
            Payments?.CancelEdit();
        
            isEditing = false;
        }

        /// <summary>
        /// Keeps the working data as the ticket's state, drops the backup and commits the
        /// collections' edits. Does nothing when no edit is active.
        /// </summary>
        public void EndEdit()
        {
            if (isEditing is false) return;
            
            isEditing = false;
            backupData = null;
            Items?.EndEdit();
            Payments?.EndEdit();
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a ticket from a deep copy of data, then takes this ticket's version through
        /// SetVersionFrom.
        /// </summary>
        public Ticket DeepClone()
        {
            var clonedTicket = Create(data.DeepClone());
            clonedTicket.SetVersionFrom(this);
            
            return clonedTicket;
        }

        /// <summary>
        /// The constructor needs a currency label, so it is taken from the data. Initialize then
        /// overwrites every property, including the items and payments the constructor created.
        /// </summary>
        private static Ticket Create(TicketData ticketData)
        {
            if(ticketData is null) throw new ArgumentNullException(nameof(ticketData));

            var result = new Ticket(ticketData.CurrencyLabel);

            result.Initialize(ticketData);

            return result;
        }

        /// <summary>
        /// Adopts the given objects directly, Items and Payments included, so the ticket and
        /// ticketData share them afterwards; DeepClone passes a fresh deep copy for that reason.
        /// </summary>
        private void Initialize(TicketData ticketData)
        {
            if(ticketData is null) throw new ArgumentNullException(nameof(ticketData));

            State = ticketData.State;
            Id = ticketData.Id;
            ExternalId = ticketData.ExternalId;
            Type = ticketData.Type;
            Name = ticketData.Name;
            OpenDate = ticketData.OpenDate;
            IssueDate = ticketData.IssueDate;
            CloseDate = ticketData.CloseDate;
            CloseInfo = ticketData.CloseInfo;
            PurchaseType = ticketData.PurchaseType;
            Location = ticketData.Location;
            Customer = ticketData.Customer;
            OriginDeviceName = ticketData.OriginDeviceName;
            Employee = ticketData.Employee;
            Items = ticketData.Items;
            Payments = ticketData.Payments;
            CurrencyLabel = ticketData.CurrencyLabel;
            DiscountRate = ticketData.DiscountRate;
            RoundingAmount = ticketData.RoundingAmount;
            InvoiceNumber = ticketData.InvoiceNumber;
            ParagonNumber = ticketData.ParagonNumber;
            IsParagon = ticketData.IsParagon;
        }

        public override string? GetId() => Id;

        /// <summary>
        /// The owner used for protection is the creating employee's user name, the same value
        /// IsCreatedBy compares.
        /// </summary>
        string? IProtectedObject.OwnerName => Employee.UserName;

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        /// <summary>
        /// Holds all ticket state, kept separate so BeginEdit and DeepClone can copy or swap it
        /// whole. Employee, Items, Payments and CurrencyLabel are declared non-null but start as
        /// null until whoever builds the object sets them.
        /// </summary>
        private class TicketData : IDeepCloneable<TicketData>
        {
            public TicketStatus State { get; set; }
            public string? Id { get; set; }
            public string? ExternalId { get; set; }
            public TicketType Type { get; set; }
            public string? Name { get; set; }
            public DateTime OpenDate { get; set; }
            public DateTime? IssueDate { get; set; }
            public DateTime? CloseDate { get; set; }
            public TicketCloseInfo? CloseInfo { get; set; }
            public PurchaseType PurchaseType { get; set; }
            public TicketLocation? Location { get; set; }
            public CustomerInfo? Customer { get; set; }
            public string? OriginDeviceName { get; set; }
            public UserInfo Employee { get; set; } = null!;
            public TicketItems Items { get; set; } = null!;
            public TicketPayments Payments { get; set; } = null!;
            public DiscountRate DiscountRate { get; set; }
            public Price RoundingAmount { get; set; }
            public string CurrencyLabel { get; set; } = null!;
            public string? InvoiceNumber { get; set; }
            public uint? ParagonNumber { get; set; }
            public bool IsParagon { get; set; }

            /// <summary>
            /// Deep-copies close info, employee, customer, payments and items. The other members,
            /// Location, DiscountRate and RoundingAmount among them, are assigned as they are.
            /// </summary>
            public TicketData DeepClone()
            {
                var closeInfoCopy = CloseInfo?.DeepClone();
                var employeeCopy = Employee.DeepClone();
                var customerCopy = Customer?.DeepClone();
                var assignedPaymentsCopy = Payments?.DeepClone();
                var itemsCopy = Items?.DeepClone();

                return new TicketData
                {
                    State = State,
                    Id = Id,
                    ExternalId = ExternalId,
                    Type = Type,
                    Name = Name,
                    OpenDate = OpenDate,
                    IssueDate = IssueDate,
                    CloseDate = CloseDate,
                    CloseInfo = closeInfoCopy,
                    PurchaseType = PurchaseType,
                    Location = Location,
                    Customer = customerCopy,
                    OriginDeviceName = OriginDeviceName,
                    Employee = employeeCopy,
                    Items = itemsCopy!,
                    Payments = assignedPaymentsCopy!,
                    DiscountRate = DiscountRate,
                    RoundingAmount = RoundingAmount,
                    CurrencyLabel = CurrencyLabel,
                    InvoiceNumber = InvoiceNumber,
                    ParagonNumber = ParagonNumber,
                    IsParagon = IsParagon
                };
            }

            /// <summary>
            /// Combines every member into one hash, with reference-type members contributing their
            /// own hash codes.
            /// </summary>
            public override int GetHashCode()
            {
                var hash = new HashCode();
                hash.Add(State);
                hash.Add(Id);
                hash.Add(ExternalId);
                hash.Add(Type);
                hash.Add(Name);
                hash.Add(OpenDate);
                hash.Add(IssueDate);
                hash.Add(CloseDate);
                hash.Add(CloseInfo);
                hash.Add(PurchaseType);
                hash.Add(Location);
                hash.Add(Customer);
                hash.Add(OriginDeviceName);
                hash.Add(Employee);
                hash.Add(Items);
                hash.Add(Payments);
                hash.Add(DiscountRate);
                hash.Add(RoundingAmount);
                hash.Add(CurrencyLabel);
                hash.Add(InvoiceNumber);
                hash.Add(ParagonNumber);
                hash.Add(IsParagon);

                return hash.ToHashCode();
            }

            /// <summary>
            /// A member-wise copy: both objects share the same nested objects until some are
            /// replaced, as BeginEdit does.
            /// </summary>
            public TicketData ShallowClone() => (TicketData)this.MemberwiseClone();

            object IDeepCloneable.DeepClone()
            {
                return DeepClone();
            }
        }

        #endregion
    }
}
