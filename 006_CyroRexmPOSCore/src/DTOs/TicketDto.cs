/*
 * Converts a ticket between its domain model and a flat, serializable DTO, in both directions.
 * ToModel converts each nested DTO first. It then fills a new Ticket between BeginInit and
 * EndInit: it appends items and payments, applies the close info, and copies the version last.
 * Create reads the model, turns nested parts into their DTOs, and sets the DTO version from the
 * ticket. A missing rounding amount becomes zero in the ticket's currency in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CyroRex.Collections.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.Common.Extensions;
using System.ComponentModel.DataAnnotations;
using CyroRex.mPOS.Core.DTOs.Extensions;

namespace CyroRex.mPOS.Core.DTOs
{
    /// <summary>
    /// Versioned DTO for a whole ticket, with plain field-backed properties so a serializer can
    /// read and write every member.
    /// </summary>
    public class TicketDto : VersionableObjectDto
    {
        #region Fields

        private string id;
        private string name;
        private DateTime openDate;
        private TicketCloseInfoDto closeInfo;
        private PurchaseType purchaseType;
        private TicketLocationDto location;
        private CustomerInfoDto customer;
        private string originDeviceName;
        private UserInfoDto employee;
        private List<TicketItemDto> items;
        private List<TicketPaymentDto> payments;
        private string currencyLabel;
        private decimal discountRate;
        private MoneyDto roundingAmount;
        #endregion

        #region Properties

        /// <summary>
        /// Id is marked as the data-annotation key of the DTO.
        /// </summary>
        [Key]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public DateTime OpenDate
        {
            get { return openDate; }
            set { openDate = value; }
        }

        public TicketCloseInfoDto CloseInfo
        {
            get { return closeInfo; }
            set { closeInfo = value; }
        }

        public PurchaseType PurchaseType
        {
            get { return purchaseType; }
            set { purchaseType = value; }
        }

        public TicketLocationDto Location
        {
            get { return location; }
            set { location = value; }
        }

        public CustomerInfoDto Customer
        {
            get { return customer; }
            set { customer = value; }
        }

        public string OriginDeviceName
        {
            get { return originDeviceName; }
            set { originDeviceName = value; }
        }

        public UserInfoDto Employee
        {
            get { return employee; }
            set { employee = value; }
        }

        public List<TicketItemDto> Items
        {
            get { return items; }
            set { items = value; }
        }

        public List<TicketPaymentDto> Payments
        {
            get { return payments; }
            set { payments = value; }
        }

        public string CurrencyLabel
        {
            get { return currencyLabel; }
            set { currencyLabel = value; }
        }

        public decimal DiscountRate
        {
            get { return discountRate; }
            set { discountRate = value; }
        }

        public MoneyDto RoundingAmount
        {
            get { return roundingAmount; }
            set { roundingAmount = value; }
        }

        #endregion

        /// <summary>
        /// Builds the ticket model. Every nested DTO may be null, and each one is converted with
        /// the null-conditional operator, so a missing part stays null or is skipped instead of
        /// throwing.
        /// </summary>
        public Ticket ToModel()
        {
            var employee = Employee?.ToModel();
            var location = Location?.ToModel();
            var customer = Customer?.ToModel();
            var closeInfo = CloseInfo?.ToModel();
            var payments = Payments?.ToTicketPayments();
            var items = Items?.ToTicketItems();
            var result = new Ticket();

            // All assignments, collection additions, the close and the version copy stay inside
            // this BeginInit/EndInit bracket, and EndInit is the last call on the ticket.
            result.BeginInit();

            result.CurrencyLabel = this.CurrencyLabel;
            result.OriginDeviceName = this.OriginDeviceName;
            result.Employee = employee;
            result.Id = this.Id;
            result.Name = this.Name;
            result.OpenDate = this.OpenDate;
            result.Location = location;
            result.DiscountRate = this.DiscountRate;
            result.Customer = customer;
            result.PurchaseType = this.PurchaseType;
            // CurrencyLabel is assigned above first, so the zero fallback uses it: a ticket with
            // CurrencyLabel "EUR" and a null RoundingAmount gets Money(0, "EUR").
            result.RoundingAmount = RoundingAmount?.ToMoney() ?? new CyroRex.Math.Money(0, result.CurrencyLabel);

            // Items and payments are appended to the ticket's own collections rather than
            // replacing them; a null list adds nothing.
            if(items != null)
                result.Items.AddRange(items);

            if (payments != null)
                result.Payments.AddRange(payments);

            // Close runs only when close info was sent, and after items and payments are in place,
            // so the ticket is closed with its full content.
            if (closeInfo != null)
                result.Close(closeInfo);

            // The version comes from the DTO and is copied after the content is set.
            result.SetVersionFrom(this);

            result.EndInit();

            return result;
        }

        /// <summary>
        /// Builds the DTO from a model and throws ArgumentNullException for a null ticket.
        /// </summary>
        public static TicketDto Create(Ticket ticket)
        {
            if (ticket == null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }

            TicketCloseInfoDto closeInfo = ticket.CloseInfo.IfNotNull(x => TicketCloseInfoDto.Create(x));
            // Location is unwrapped through Value before conversion, so only its contained value
            // reaches TicketLocationDto.Create.
            TicketLocationDto location = ticket.Location.IfNotNull(l => TicketLocationDto.Create(l.Value));
            CustomerInfoDto customer = ticket.Customer.IfNotNull(CustomerInfoDto.Create);
            UserInfoDto employee = ticket.Employee.IfNotNull(UserInfoDto.Create);
            // A null item or payment collection gives a null list; otherwise each entry is
            // converted into a new list.
            List<TicketItemDto> items = ticket.Items?.Select(TicketItemDto.Create).ToList();
            List<TicketPaymentDto> payments = ticket.Payments?.Select(TicketPaymentDto.Create).ToList();
            uint version = ticket.GetVersion();

            // Fields are set directly instead of through the trivial properties. A rounding amount
            // equal to the default Money becomes an explicit zero MoneyDto in the ticket's
            // currency.
            var result = new TicketDto()
            {
                id = ticket.Id,
                name = ticket.Name,
                openDate = ticket.OpenDate,
                closeInfo = closeInfo,
                purchaseType = ticket.PurchaseType,
                location = location,
                customer = customer,
                originDeviceName = ticket.OriginDeviceName,
                employee = employee,
                items = items,
                payments = payments,
                currencyLabel = ticket.CurrencyLabel,
                discountRate = ticket.DiscountRate,
                roundingAmount = ticket.RoundingAmount == default(CyroRex.Math.Money) ? new MoneyDto() { Amount = 0, CurrencyLabel = ticket.CurrencyLabel } : MoneyDto.Create(ticket.RoundingAmount),
            };

            // The version read from the ticket before construction is stamped on the new DTO.
            result.SetVersion(version);

            return result;
        }
    }
}
