using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CyroRex.Data;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Resources;
using CyroRex.mPOS.Core.Validators;
using CyroRex.Math;
using CyroRex.Math.Extensions;

namespace CyroRex.mPOS.Core.Models
{
    /// <summary>
    /// Represents a ticket entity.
    /// </summary>
    public sealed class Ticket :
        VersionableModel<string>,
        IDeepCloneable<Ticket>,
        IProtectedObject,
        IEditableObject
    {
        #region Constants and Class elements

        /// <summary>
        /// One validator instance is shared by every ticket, so it must hold no per-ticket state.
        /// </summary>
        private static readonly TicketValidator validator = new TicketValidator();

        #endregion

        #region Fields

        /// <summary>
        /// Last CanClose value that was announced; CanCloseChanged is raised only when the
        /// recomputed value differs from this.
        /// </summary>
        private bool canClose;
        private bool isEditing;
        /// <summary>
        /// All persisted state lives here so that editing, cloning, equality and hashing can work
        /// on the whole record at once.
        /// </summary>
        private TicketData data;
        /// <summary>
        /// Holds the state from before BeginEdit so CancelEdit can restore it; null when not
        /// editing.
        /// </summary>
        private TicketData backupData;
        /// <summary>
        /// Items whose PropertyChanged this ticket is hooked to, kept so a Reset can unhook items
        /// no longer reachable from the collection.
        /// </summary>
        private readonly ICollection<TicketItem> subscribedTicketItems;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the value of the <see cref="CanClose"/> property changes.
        /// </summary>
        /// <exclude />
        public event EventHandler CanCloseChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates new instance of <see cref="Ticket"/> with default values.
        /// </summary>
        public Ticket()
            : base(validator)
        {
            // The fields are set before the first property assignment because the setters read
            // data and the items setter records subscriptions.
            this.isEditing = false;
            this.data = new TicketData();
            this.subscribedTicketItems = new Collection<TicketItem>();

            // Init brackets stop OnPropertyChanged from chaining derived notifications while the
            // defaults are assigned.
            this.BeginInit();
            this.OpenDate = DateTime.Now;
            // Assigning through the setter hooks the collection events; writing the field directly
            // would leave totals without notifications.
            this.Items = new TicketItems();
            this.Payments = new TicketPayments();
            this.PurchaseType = PurchaseType.WalkIn;
            this.EndInit();
        }

        /// <summary>
        /// Instantiates new instance of <see cref="Ticket"/> from the specified parameters.
        /// </summary>
        /// <param name="currencyLabel">The ticket currency label.</param>
        /// <param name="originDeviceName">The ticket origin device name.</param>
        /// <param name="employee">The ticket employee.</param>
        public Ticket(
            string currencyLabel,
            string originDeviceName,
            UserInfo employee)
            : this()
        {
            // The default constructor has already ended its own init block, so a second bracket is
            // needed to keep these assignments quiet.
            this.BeginInit();
            this.CurrencyLabel = currencyLabel;
            this.OriginDeviceName = originDeviceName;
            this.Employee = employee;
            // Rounding starts at zero in the ticket currency so that money sums with the totals
            // share one currency label.
            this.RoundingAmount = new Money(0M, currencyLabel);
            this.EndInit();
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets the ticket identifier.
        /// </summary>
        [Key]
        public string Id 
        {
            get { return this.data.Id; }
            set { this.SetValue(ref this.data.id, value); }
        }

        /// <summary>
        /// Gets the ticket name.
        /// </summary>
        public string Name
        {
            get { return this.data.Name; }
            set { this.SetValue(ref this.data.name, value); }
        }

        /// <summary>
        /// Gets the date and time when at the ticket has been opened (i.e. goods/services purchase is started).
        /// </summary>
        public DateTime OpenDate
        {
            get { return this.data.OpenDate; }
            set { this.SetValue(ref this.data.openDate, value); }
        }
        
        /// <summary>
        /// Gets the ticket close information. <see langword="null"/> if the
        /// ticket has not being closed yet.
        /// </summary>
        public TicketCloseInfo CloseInfo
        {
            get { return this.data.CloseInfo; }
            private set { this.SetValue(ref this.data.closeInfo, value); }
        }
        
        /// <summary>
        /// Gets the ticket's purchase type.
        /// </summary>
        public PurchaseType PurchaseType
        {
            get { return this.data.PurchaseType; }
            set { this.SetValue(ref this.data.purchaseType, value); }
        }
        
        /// <summary>
        /// Gets the ticket location, i.e. casher desk code
        /// where this ticket has been created.
        /// </summary>
        public TicketLocation? Location
        {
            get { return this.data.Location; }
            set { this.SetValue(ref this.data.location, value); }
        }
        
        /// <summary>
        /// Gets the ticket customer.
        /// </summary>
        public CustomerInfo Customer
        {
            get { return this.data.Customer; }
            set { this.SetValue(ref this.data.customer, value); }
        }
        
        /// <summary>
        /// Gets friendly name of the computer device (e.g. cash desk)
        /// where this ticket has been created.
        /// </summary>
        public string OriginDeviceName
        {
            get { return this.data.OriginDeviceName; }
            set { this.SetValue(ref this.data.originDeviceName, value); }
        }
        
        /// <summary>
        /// Gets the <see cref="UserInfo"/> object that represents employee who is goods/services seller for this ticket.
        /// </summary>
        public UserInfo Employee
        {
            get { return this.data.Employee; }
            set { this.SetValue(ref this.data.employee, value); }
        }

        /// <summary>
        /// Gets the ticket items.
        /// </summary>
        public TicketItems Items
        {
            get { return this.data.Items; }
            private set
            {
                // Same reference means nothing to hook or unhook; going on would subscribe the
                // same items twice.
                var oldItems = this.data.Items;
                if(oldItems == value)
                {
                    return;
                }

                if(oldItems != null)
                {
                    // The old collection and its items are unhooked first so they stop raising
                    // change events on this ticket.
                    oldItems.CollectionChanged -= this.Items_CollectionChanged;
                    this.UnsubscribeTicketItems(oldItems);
                }
                if(value != null)
                {
                    value.CollectionChanged += this.Items_CollectionChanged;
                    this.SubscribeTicketItems(value);
                }

                // The field is written last so the PropertyChanged for Items fires only after the
                // new items are hooked.
                this.SetValue(ref this.data.items, value);
            }
        }

        /// <summary>
        /// Gets the ticket payments.
        /// </summary>
        public TicketPayments Payments
        {
            get { return this.data.Payments; }
            private set
            {
                // Same rule as Items: return on the same reference, unhook the old collection,
                // hook the new one.
                var oldPayments = this.data.Payments;
                if(oldPayments == value)
                {
                    return;
                }

                if(oldPayments != null)
                {
                    oldPayments.CollectionChanged -= this.Payments_CollectionChanged;
                }
                if(value != null)
                {
                    value.CollectionChanged += this.Payments_CollectionChanged;
                }

                this.SetValue(ref this.data.payments, value);
            }
        }

        /// <summary>
        /// Gets the ticket NPLU (native PoS local currency label).
        /// </summary>
        public string CurrencyLabel
        {
            get { return this.data.CurrencyLabel; }
            set { this.SetValue(ref this.data.currencyLabel, value); }
        }

        /// <summary>
        /// Gets the ticket discount rate (from 0% to 100%).
        /// </summary>
        public decimal DiscountRate
        {
            // The rate is kept at two decimals both when stored and when read, for example 12.345
            // becomes 12.35 (assuming RoundTo rounds half away from zero).
            get { return this.data.DiscountRate.RoundTo(2); }
            set { this.SetValue(ref this.data.discountRate, value.RoundTo(2)); }
        }
        
        /// <summary>
        /// Gets the ticket rounding amount.
        /// </summary>
        public Money RoundingAmount
        {
            get { return this.data.RoundingAmount; }
            set { this.SetValue(ref this.data.roundingAmount, value); }
        }
        
        /// <summary>
        /// Gets the total amount of the ticket taxes and discounts brutto.
        /// </summary>
        public Money TotalAmountBrutto 
        { 
            get
            {
                // Sums item prices before the ticket-level discount; an empty ticket gives a zero
                // amount in CurrencyLabel.
                return this.Items.SumOrDefault(
                    i => i.TotalPriceBrutto,
                    this.CurrencyLabel);
            } 
        }

        /// <summary>
        /// Gets the total amount of the ticket taxes and discounts netto.
        /// </summary>
        public Money TotalAmountNetto
        { 
            // Net totals apply the ticket DiscountRate to each item rather than to the sum.
            get { return this.SumItemsTotalPriceNetto(); }
        }
        
        /// <summary>
        /// Gets sum of <see cref="TotalAmountNetto"/> of all negative ticket items.
        /// </summary>
        public Money NegativeAmountNetto
        { 
            get { return this.SumItemsTotalPriceNetto(i => i.IncomeType == TicketItemIncomeType.Negative); }
        }

        /// <summary>
        /// Gets sum of <see cref="TotalAmountNetto"/> of all repayment ticket items.
        /// </summary>
        public Money RepaymentAmountNetto 
        { 
            get { return this.SumItemsTotalPriceNetto(i => i.IncomeType == TicketItemIncomeType.Repayment); }
        }

        /// <summary>
        /// Gets the total amount of the ticket taxes and discounts including rounding amount.
        /// </summary>
        public Money TotalAmountNettoRounded
        {
            // Only the amount of the rounding is added, so its currency label is not mixed into
            // the result.
            get { return this.TotalAmountNetto + this.RoundingAmount.Amount; }
        }

        /// <summary>
        /// Gets the ticket discount expressed as a fractional value.
        /// For example if this <see cref="DiscountRate"/> value is 70 (%), then
        /// this <see cref="DiscountRateNormalized"/> value is 0.7.
        /// </summary>
        public decimal DiscountRateNormalized
        {
            // For example, 12.5 (%) gives 0.125.
            get { return this.DiscountRate / 100; }
        }

        /// <summary>
        /// Gets the discount amount of the ticket.
        /// </summary>
        public Money DiscountAmount
        {
            // Brutto minus netto, for example 100.00 - 90.00 = 10.00 with a 10% ticket discount.
            get { return this.TotalAmountBrutto - this.TotalAmountNetto; }
        }

        /// <summary>
        /// Get count of ticket items which has discount.
        /// </summary>
        public uint DiscountedItemsCount 
        { 
            get
            {
                // performance optimizations
                if(this.DiscountRate == 0)
                {
                    return (uint)this.Items.Count(
                        i => i.Plu.IsDiscountAllowed && i.DiscountAmount.Amount != 0);
                }
                else
                {
                    return (uint)this.Items.Count(
                        i => i.Plu.IsDiscountAllowed);
                }
            }
        }
        
        /// <summary>
        /// Get count of ticket items which are negative items.
        /// </summary>
        public uint NegativeItemsCount 
        { 
            get { return (uint)this.Items.Where(i => i.IncomeType == TicketItemIncomeType.Negative).Count(); }
        }
        
        /// <summary>
        /// Get count of ticket items which are repayment items.
        /// </summary>
        public uint RepaymentItemsCount 
        { 
            get { return (uint)this.Items.Where(i => i.IncomeType == TicketItemIncomeType.Repayment).Count(); }
        }
        
        /// <summary>
        /// Get a value that indicates whether this ticket is empty (i.e. there are no items in it).
        /// </summary>
        public bool IsEmpty
        { 
            get { return this.Items.Count == 0; }
        }

        /// <summary>
        /// Get a value that indicates whether this ticket is closed.
        /// </summary>
        public bool IsClosed
        {
            get { return this.CloseInfo != null; }
        }
        
        /// <summary>
        /// Gets the ticket payments amount in the domestic currency.
        /// </summary>
        public Money PaymentsAmount
        {
            get
            {
                // Payments in other currencies are converted to the domestic currency before
                // summing; with no payments the result is zero.
                return this.Payments.SumToDomesticOrDefault(
                    m => m.Amount,
                    this.CurrencyLabel);
            }
        }
        
        /// <summary>
        /// Gets a value that indicates whether this ticket has discount.
        /// </summary>
        public bool HasDiscount
        {
            get { return this.DiscountRate != 0M || this.DiscountAmount.Amount != 0M; }
        }
        
        /// <summary>
        /// Gets a value that indicates whether this ticket has customer.
        /// </summary>
        public bool HasCustomer
        {
            get { return this.Customer != null; }
        }
        
        /// <summary>
        /// Gets a value that indicates whether this ticket has payments.
        /// </summary>
        public bool HasPayments
        {
            get { return this.Payments.Count > 0; }
        }

        /// <summary>
        /// Gets a value that indicates whether this ticket can be closed.
        /// </summary>
        public bool CanClose 
        { 
            // Recomputed on every read; the canClose field only tracks which value was last
            // announced.
            get { return !this.IsEmpty && !this.IsClosed && this.IsPaid; }
        }
        
        /// <summary>
        /// Gets a value that indicates whether the ticket has been paid.
        /// </summary>
        public bool IsPaid
        {
            // Rounding counts toward the amount due, for example netto 9.98 with rounding 0.02
            // needs payments of at least 10.00.
            get { return this.PaymentsAmount >= this.TotalAmountNetto + this.RoundingAmount; }
        }

        /// <summary>
        /// Throws exception if <see cref="CanClose"/> returns false.
        /// </summary>
        public void ThrowIfCannotBeClosed()
        {
            // Checked in the same order as CanClose so the message names the first failing
            // condition.
            if(this.IsClosed)
            {
                throw new InvalidOperationException(Messages.TicketIsAlreadyClosed);
            }

            if(this.IsEmpty)
            {
                throw new InvalidOperationException(Messages.TicketMustNotBeEmptyToBeClosed);
            }

            if(!this.IsPaid)
            {
                throw new InvalidOperationException(String.Format(
                    Messages.TicketMustBePaidToBeClosedFormat,
                    this.PaymentsAmount,
                    (this.TotalAmountNetto + this.RoundingAmount)));
            }
        }
        
        /// <summary>
        /// Computes the VAT summary for the ticket items.
        /// </summary>
        /// <returns>An instance of <see cref="VatSummary"/> class.</returns>
        public VatSummary GetVatSummary()
        {
            // performance optimizations
            var currencyLabel = this.CurrencyLabel;
            var ticketDiscountRate = this.DiscountRate;

            // Groups items by VAT rate and sums each group with the ticket discount applied, so
            // the groups add up to TotalAmountNetto.
            var vatSummaryItems = (
                from i in this.Items 
                group i by i.Plu.VatInfo.Rate into g
                let vatRate = (VatRate)g.Key
                select new VatSummaryItem(
                    totalAmount: g.SumOrDefault(i => i.GetTotalPriceNetto(ticketDiscountRate), currencyLabel),
                    rate: vatRate))
                .ToList();

            return new VatSummary(vatSummaryItems, this.CurrencyLabel);
        }

        /// <summary>
        /// Closes this ticket.
        /// </summary>
        /// <param name="closeInfo">The close information for the ticket.</param>
        /// <exception cref="InvalidOperationException">Ticket is already closed.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="closeInfo"/> is null.</exception>
        public void Close(TicketCloseInfo closeInfo)
        {
            if(this.IsClosed)
            {
                throw new InvalidOperationException("Performing close operation on already closed ticket.");
            }

            // Assigning CloseInfo raises IsClosed and then CanClose through OnPropertyChanged.
            this.CloseInfo = closeInfo ?? throw new ArgumentNullException("closeInfo");
        }

        /// <summary>
        /// Re-opens this ticket.
        /// </summary>
        /// <exception cref="InvalidOperationException">Ticket is already opened.</exception>
        public void ReOpen()
        {
            if(!this.IsClosed)
            {
                throw new InvalidOperationException("Performing re-open operation on non-closed ticket.");
            }

            // A reopened ticket gets a fresh open date; the original one is not kept.
            this.CloseInfo = null;
            this.OpenDate = DateTime.Now;
        }
       
        /// <summary>
        /// Gets new ticket with the same parameters besides items and payments.
        /// </summary>
        /// <param name="deviceName">OPTIONAL: The ticket origin device name.</param>
        /// <returns>An instance of <see cref="Ticket"/> if succeeded.</returns>
        public Ticket Split(string deviceName = null)
        {
            if(this.IsClosed)
            {
                throw new InvalidOperationException("Performing split operation on already closed ticket.");
            }

            // The new ticket has no items or payments, so it starts empty and cannot be closed
            // until items and payments are added.
            var ticket = new Ticket();
            ticket.BeginInit();
            ticket.CurrencyLabel = this.CurrencyLabel;
            // Customer and employee are deep-cloned so edits on one ticket do not reach the other.
            ticket.Customer = this.Customer?.DeepClone();
            ticket.DiscountRate = this.DiscountRate;
            ticket.Employee = this.Employee?.DeepClone();
            ticket.Location = this.Location;
            // The star suffix tells the split ticket apart from its source by name.
            ticket.Name = this.Name + "*";
            ticket.OpenDate = DateTime.Now;
            ticket.OriginDeviceName = deviceName ?? this.OriginDeviceName;
            ticket.PurchaseType = this.PurchaseType;
            ticket.RoundingAmount = new Money(0M, this.CurrencyLabel);
            ticket.EndInit();

            return ticket;
        }

        /// <summary>
        /// Indicates whether the ticket was created by user with the specified name.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <returns><see langword="true"/> if the ticket was created by the specified user; otherwise <see langword="false"/>.</returns>
        public bool IsCreatedBy(string userName)
        {
            // Throws NullReferenceException when Employee is null.
            return this.Employee.UserName == userName;
        }

        /// <summary>
        /// Sums net prices with the ticket discount applied; a null predicate means all items are
        /// included.
        /// </summary>
        Money SumItemsTotalPriceNetto(Predicate<TicketItem> predicate = null)
        {
            // performance optimizations
            var currencyLabel = this.CurrencyLabel;
            var ticketDiscountRate = this.DiscountRate;

            var source = predicate != null ?
                this.Items.Where(i => predicate(i)) :
                this.Items;
            return source.SumOrDefault(
                i => i.GetTotalPriceNetto(ticketDiscountRate),
                currencyLabel);
        }

        public Money GetTotalAmountNetto(byte vatCategory)
        {
            return this.SumItemsTotalPriceNetto(i => i.Plu.VatInfo.Category == vatCategory);
        }

        public Money GetTotalAmountNetto(PluType pluType)
        {
            return this.SumItemsTotalPriceNetto(i => i.Plu.Type == pluType);
        }

        public Money GetTotalAmountNettoExcept(PluType pluType)
        {
            return this.SumItemsTotalPriceNetto(i => i.Plu.Type != pluType);
        }

        /// <summary>
        /// Change is due only from changeable payments: whatever the non-changeable ones leave of
        /// the rounded net total is subtracted from them. Example: total 30, card 10 (non-changeable), cash
        /// 50 gives 50 - (30 - 10) = 30.
        /// </summary>
        public Money GetAmountToReturn()
        {
            // performance optimizations
            var payments = this.Payments;
            var currencyLabel = this.CurrencyLabel;
            // Rounding is included here, as in IsPaid.
            var ticketAmount = this.TotalAmountNetto + this.RoundingAmount;

            var amountNotChangeable = payments
                .Where(p => p.PaymentType.IsChangeable == false)
                .SumToDomesticOrDefault(p => p.Amount, currencyLabel);

            var amountChangeable = payments
                .Where(p => p.PaymentType.IsChangeable == true)
                .SumToDomesticOrDefault(p => p.Amount, currencyLabel);

            var amountChange = (ticketAmount - amountNotChangeable);

            return amountChangeable - amountChange;
        }
        
        /// <summary>
        /// Gets a copy of original ticket items merged if possible.
        /// </summary>
        /// <returns></returns>
        public TicketItems GetMergedItems()
        {
            // performance optimizations
            var ticketDiscountRate = this.DiscountRate;

            // Merging works on a deep clone, so the ticket's own items keep their count and
            // values.
            var result = this.Items
                .DeepClone() // we wanna to keep ticket items unmodified
                .Merge(ticketDiscountRate);
            return result;
        }

        /// <summary>
        /// Generates storno ticket.
        /// </summary>
        /// <param name="closeContext">The ticket close context.</param>
        /// <returns>An instance of <see cref="Ticket"/> representing the storno ticket.</returns>
        public Ticket CreateStorno(out TicketCloseContext closeContext)
        {
            return CreateStorno(this, out closeContext);
        }

        /// <summary>
        /// Generates storno ticket applied with the provided ticket items.
        /// </summary>
        /// <param name="items">The storno ticket items.</param>
        /// <param name="closeContext">The ticket close context.</param>
        /// <returns>An instance of <see cref="Ticket"/> representing the storno ticket.</returns>
        /// <exception cref="ArgumentException">Ticket does not contain provided item.</exception>
        public Ticket CreateStorno(IEnumerable<TicketItem> items, out TicketCloseContext closeContext)
        {
            // A null item list is passed on as null and causes an ArgumentNullException further
            // down.
            var filter = items?.ToArray(); // initial filter

            return CreateStorno(this, filter, out closeContext);
        }

        static Ticket CreateStorno(Ticket ticket, out TicketCloseContext closeContext)
        {
            if(ticket == null)
            {
                throw new ArgumentNullException("ticket");
            }

            // The storno covers every item; a null item collection gives an empty filter.
            var filter = ticket.Items?.ToArray() ?? Array.Empty<TicketItem>(); // initial filter

            return CreateStorno(ticket, filter, out closeContext);
        }

        static Ticket CreateStorno(Ticket ticket, TicketItem[] items, out TicketCloseContext closeContext)
        {
            if(ticket == null)
            {
                throw new ArgumentNullException("ticket");
            }
            if(items == null)
            {
                throw new ArgumentNullException("items");
            }
            if(!ticket.IsClosed)
            {
                throw new InvalidOperationException("Ticket must be closed.");
            }
           
            // The reversal is built on a deep clone so the closed original stays unchanged. Id is
            // cleared so the reversal is stored as a new ticket.
            var stornoTicket = ticket.DeepClone();
            stornoTicket.Id = null;
            stornoTicket.OpenDate = DateTime.Now;

            // ticket items
            if(stornoTicket.Items != null)
            {
                for(var i = 0; i < items.Length; i++)
                {
                    var filterItem = items[i];
                    // Items are matched by equality against the clone, which works only if clone
                    // equality holds for copied items; each match is reversed in place.
                    var item = stornoTicket.Items.FirstOrDefault(j => j.Equals(filterItem));
                    if(item != null)
                    {
                        item.Storno();
                    }
                    else
                    {
                        // One unmatched item aborts the whole storno, and the reversed clone is
                        // discarded.
                        throw new ArgumentException("Ticket does not contain provided item.");
                    }
                }
            }

            // ticket payments
            if(stornoTicket.Payments != null)
            {
                // Snapshot taken before the collection is cleared and refilled.
                var payments = stornoTicket.Payments.ToArray();
                var stornoPayments = new List<TicketPayment>();
                for(var i = 0; i < payments.Length; i++)
                {
                    var payment = payments[i];
                    var stornoPayment = payment.CreateStornoPayment();
                    stornoPayments.Add(stornoPayment);
                }

                stornoTicket.Payments.Clear();
                stornoTicket.Payments.AddRange(stornoPayments);
            }

            // ticket close info
            var closeInfo = stornoTicket.CloseInfo;
            // The reversal starts open so it can be closed on its own, and the fiscal name of the
            // original close is carried into the close context.
            stornoTicket.CloseInfo = null;
            
            // post fiscal context
            closeContext = new TicketCloseContext
            {
                Employee = ticket.Employee
            };
            closeContext.Fiscal.Name = closeInfo.FiscalName;
            
            // post properties
            stornoTicket.RoundingAmount *= (-1);
            
            return stornoTicket;
        }

        /// <summary>
        /// Determines whether the ticket was closed in the corresponding <see cref="DailySalesReport"/>.
        /// Returns false if the ticket is not closed.
        /// </summary>
        /// <param name="dsr">The <see cref="DailySalesReport"/>.</param>
        /// <returns></returns>
        public bool IsClosedIn(DailySalesReport dsr)
        {
            if(dsr == null)
            {
                throw new ArgumentNullException("dsr");
            }

            // The check is short-circuited, so CloseInfo is never read when it is null.
            return this.IsClosed && this.CloseInfo.IsClosedIn(dsr);
        }
        
        /// <summary>
        /// Backups the current state and puts object into edit mode.
        /// <seealso cref="CancelEdit()"/>
        /// </summary>
        public void BeginEdit()
        {
            // Nested BeginEdit calls are ignored, so only the state from the first call can be
            // restored.
            if(this.isEditing)
            {
                return;
            }

            // The working copy gets cloned close, customer and employee objects, so in-edit
            // changes to them leave the backup intact; the collections keep their own backups
            // through BeginEdit.
            var data = this.data.ShallowClone();
            data.CloseInfo = data.CloseInfo?.DeepClone();
            data.Customer = data.Customer?.DeepClone();
            data.Employee = data.Employee?.DeepClone();
            data.Items?.BeginEdit();
            data.Payments?.BeginEdit();

            this.isEditing = true;
            this.backupData = this.data;
            this.data = data;
        }

        /// <summary>
        /// Discards changes since the last <see cref="BeginEdit()"/> call.
        /// <seealso cref="BeginEdit()"/>
        /// </summary>
        public void CancelEdit()
        {
            if(!this.isEditing)
            {
                return;
            }

            var data = this.backupData;

            // Restored through the setters so bindings are notified of every rolled-back value.
            this.Id = data.Id;
            this.Name = data.Name;
            this.PurchaseType = data.PurchaseType;
            this.Location = data.Location;
            this.OpenDate = data.OpenDate;
            this.CloseInfo = data.CloseInfo;
            this.Customer = data.Customer;
            this.OriginDeviceName = data.OriginDeviceName;
            this.Employee = data.Employee;
            this.CurrencyLabel = data.CurrencyLabel;
            this.DiscountRate = data.DiscountRate;
            this.RoundingAmount = data.RoundingAmount;
            this.Items?.CancelEdit();
            this.Payments?.CancelEdit();

            this.isEditing = false;
        }
        
        /// <summary>
        /// Pushes changes since the last <see cref="BeginEdit()"/> call.
        /// </summary>
        public void EndEdit()
        {
            if(!this.isEditing)
            {
                return;
            }

            // Commit just drops the backup; the working data is already current.
            this.isEditing = false;
            this.backupData = null;
            this.Items?.EndEdit();
            this.Payments?.EndEdit();
        }

        public override int GetHashCode()
        {
            // Hash and equality follow the data record, not the reference, so two clones with
            // equal data compare equal.
            return this.data.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as Ticket);
        }

        public bool Equals(Ticket other)
        {
            return !ReferenceEquals(other, null) &&
                this.data == other.data;
        }

        public static bool operator ==(Ticket item1, Ticket item2)
        {
            if(ReferenceEquals(item1, item2))
            {
                return true;
            }
            // Reference checks go first, so the null comparisons here do not recurse into this
            // operator.
            if(null == item1 || null == item2)
            {
                return false;
            }
            return item1.Equals(item2);
        }

        public static bool operator !=(Ticket item1, Ticket item2)
        {
            return !(item1 == item2);
        }

        public Ticket DeepClone()
        {
            var clone = Create(this.data.DeepClone());
            // The clone carries the same version as the source ticket.
            clone.SetVersionFrom(this);
            return clone;
        }
        
        #endregion

        #region Internal members

        internal static Ticket Create(TicketData ticketData)
        {
            if(ticketData == null)
            {
                throw new ArgumentNullException("ticketData");
            }

            var ticket = new Ticket();
            ticket.BeginInit();
            // Goes through Initialize so the collection setters hook their events.
            ticket.Initialize(ticketData);
            ticket.EndInit();

            return ticket;
        }

        internal void Initialize(TicketData ticketData)
        {
            if(ticketData == null)
            {
                throw new ArgumentNullException("ticketData");
            }

            this.Id = ticketData.Id;
            this.Name = ticketData.Name;
            this.PurchaseType = ticketData.PurchaseType;
            this.Location = ticketData.Location;
            this.OpenDate = ticketData.OpenDate;
            this.CloseInfo = ticketData.CloseInfo;
            this.Customer = ticketData.Customer;
            this.OriginDeviceName = ticketData.OriginDeviceName;
            this.Employee = ticketData.Employee;
            // Items and Payments are assigned by reference, so the ticket shares those collections
            // with ticketData.
            this.Items = ticketData.Items;
            this.Payments = ticketData.Payments;
            this.CurrencyLabel = ticketData.CurrencyLabel;
            this.DiscountRate = ticketData.DiscountRate;
            this.RoundingAmount = ticketData.RoundingAmount;
        }

        #endregion
        
        #region Private members

        /// <summary>
        /// Maps item-level changes to the ticket totals and counts that depend on them.
        /// </summary>
        private void TicketItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "HasDiscount":
                    this.RaisePropertyChanged("DiscountedItemsCount");
                    break;

                case "TotalPriceNetto":
                    this.RaisePropertyChanged("TotalAmountBrutto");
                    this.RaisePropertyChanged("TotalAmountNetto");
                    break;

                case "IncomeType":
                    this.RaisePropertyChanged("NegativeAmountNetto");
                    this.RaisePropertyChanged("RepaymentAmountNetto");
                    this.RaisePropertyChanged("NegativeItemsCount");
                    this.RaisePropertyChanged("RepaymentItemsCount");
                    break;
            }
        }

        private void OnPaymentsChanged()
        {
            this.RaisePropertyChanged("PaymentsAmount");
            this.RaisePropertyChanged("HasPayments");
        }

        private void OnItemsChanged()
        {
            this.RaisePropertyChanged("TotalAmountBrutto");
            this.RaisePropertyChanged("TotalAmountNetto");
            this.RaisePropertyChanged("IsEmpty");
            this.RaisePropertyChanged("DiscountedItemsCount");
            this.RaisePropertyChanged("NegativeItemsCount");
            this.RaisePropertyChanged("RepaymentItemsCount");
        }

        private void Payments_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.OnPaymentsChanged();
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // On Reset, NewItems and OldItems are not supplied, so all tracked items are unhooked
            // and the current contents are hooked again.
            var items = (TicketItems)sender;

            switch(e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.SubscribeTicketItems(e.NewItems.Cast<TicketItem>());
                    break;
                    
                case NotifyCollectionChangedAction.Remove:
                    this.UnsubscribeTicketItems(e.OldItems.Cast<TicketItem>());
                    break;
                    
                case NotifyCollectionChangedAction.Replace:
                    this.UnsubscribeTicketItems(e.OldItems.Cast<TicketItem>());
                    this.SubscribeTicketItems(e.NewItems.Cast<TicketItem>());
                    break;

                case NotifyCollectionChangedAction.Reset:
                    var ticketItems = this.subscribedTicketItems.ToArray();
                    this.UnsubscribeTicketItems(ticketItems);
                    this.SubscribeTicketItems(items);
                    break;
            }

            this.OnItemsChanged();
        }

        void SubscribeTicketItems(IEnumerable<TicketItem> ticketItems)
        {
            if(ticketItems == null)
            {
                throw new ArgumentNullException("ticketItems");
            }

            // A null element throws partway through, leaving earlier items already hooked.
            foreach(var item in ticketItems)
            {
                if(item == null)
                {
                    throw new ArgumentException("Collection must not contain null element.", "ticketItems");
                }

                item.PropertyChanged += this.TicketItemPropertyChanged;
                this.subscribedTicketItems.Add(item);
            }
        }

        void UnsubscribeTicketItems(IEnumerable<TicketItem> ticketItems)
        {
            if (ticketItems == null)
            {
                throw new ArgumentNullException("ticketItems");
            }

            foreach (var item in ticketItems)
            {
                if (item == null)
                {
                    throw new ArgumentException("Collection must not contain null element.", "ticketItems");
                }

                item.PropertyChanged -= this.TicketItemPropertyChanged;
                this.subscribedTicketItems.Remove(item);
            }
        }

        private void RaiseCanCloseChanged()
        {
            this.CanCloseChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
        
        #region Overrides

        public override string GetId()
        {
            return this.Id;
        }

        protected override void OnPropertyChanged(object sender, string propertyName)
        {
            base.OnPropertyChanged(sender, propertyName);

            // During init no derived notifications are raised, so canClose is left unchanged until
            // a later change.
            if(this.GetInitializingStatus() == InitializingStatus.Initializing)
            {
                return;
            }

            switch(propertyName)
            {
                case "Items":
                    this.OnItemsChanged();
                    break;
                
                case "DiscountRate":
                    this.RaisePropertyChanged("TotalAmountNetto");
                    this.RaisePropertyChanged("HasDiscount");
                    break;
                                    
                case "TotalAmountBrutto":
                    this.RaisePropertyChanged("DiscountAmount");
                    break;

                case "TotalAmountNetto":
                    this.RaisePropertyChanged("DiscountAmount");
                    this.RaisePropertyChanged("IsPaid");
                    break;
                
                case "CloseInfo":
                    this.RaisePropertyChanged("IsClosed");
                    break;
                    
                case "PaymentsAmount":
                case "RoundingAmount":
                    this.RaisePropertyChanged("IsPaid");
                    break;

                case "DiscountAmount":
                    this.RaisePropertyChanged("HasDiscount");
                    break;

                case "Customer":
                    this.RaisePropertyChanged("HasCustomer");
                    break;
                    
                case "Payments":
                    this.OnPaymentsChanged();
                    break;
                
                // CanClose depends only on these three; the event fires only when the value
                // actually flips.
                case "IsEmpty":
                case "IsClosed":
                case "IsPaid":
                    var newCanClose = this.CanClose;
                    var oldCanClose = this.canClose;
                    if (newCanClose != oldCanClose)
                    {
                        this.canClose = newCanClose;
                        this.RaisePropertyChanged("CanClose");
                        this.RaiseCanCloseChanged();
                    }
                    break;
            }
        }
        
        #endregion

        #region Explicit implementations

        string IProtectedObject.OwnerName
        {
            // Null when there is no employee.
            get { return this.Employee?.UserName; }
        }
        
        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }

        #endregion
    }
}
