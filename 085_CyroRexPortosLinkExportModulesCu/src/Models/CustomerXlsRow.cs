/*
 * Converts rows of the customer Xls sheet to and from the core Customer model. Properties carry
 * the same kind of column attributes as the DBF row, and the sheet mapper in CustomerXlsRepository
 * is built over this type. AsCustomer serves reading and FromCustomer serves writing. FromCustomer
 * fills Country and Email, which AsCustomer does not read back.
 */
using System;
using Dbf = CyroRex.DBF.Attributes;
using Core = CyroRex.mPOS.Core.Models;
using Math = CyroRex.Math;
using Resources = CyroRex.Portos.Link.Infrastructure.Resources;

namespace CyroRex.Portos.Link.ExportModules.Customers.Xls.Models
{
    /// <summary>
    /// Represents xls file content transfer model.
    /// </summary>
    internal class CustomerXlsRow
    {

        #region Properties

        /// <summary>
        /// Every text column takes its width from the shared MaxOleDbColumnContentLength constant
        /// rather than a fixed per-column width like the DBF row.
        /// </summary>
        [Dbf::StringColumn("KARTA", Resources::Constants.MaxOleDbColumnContentLength, true)]
        public string CardId
        {
            get;
            set;
        }

        [Dbf::StringColumn("MENO", Resources::Constants.MaxOleDbColumnContentLength, true)]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// The numeric columns are nullable; AsCustomer turns a null value into 0.
        /// </summary>
        [Dbf::NumericColumn("ZLAVA", 10, 2, true)]
        public Nullable<decimal> DiscountRate
        {
            get;
            set;
        }

        [Dbf::NumericColumn("KREDIT", 10, 2, true)]
        public Nullable<decimal> Credit
        {
            get;
            set;
        }

        [Dbf::NumericColumn("KREDITNY-BOD", 10, 2, true)]
        public Nullable<decimal> CreditRate
        {
            get;
            set;
        }

        [Dbf::StringColumn("ULICA", Resources::Constants.MaxOleDbColumnContentLength, true)]
        public string Street
        {
            get;
            set;
        }

        [Dbf::StringColumn("MESTO", Resources::Constants.MaxOleDbColumnContentLength, true)]
        public string City
        {
            get;
            set;
        }

        [Dbf::StringColumn("PSC", Resources::Constants.MaxOleDbColumnContentLength, true)]
        public string ZipCode
        {
            get;
            set;
        }

        [Dbf::StringColumn("KRAJINA", Resources::Constants.MaxOleDbColumnContentLength, true)]
        public string Country
        {
            get;
            set;
        }

        [Dbf::StringColumn("MOBIL", Resources::Constants.MaxOleDbColumnContentLength, true)]
        public string Mobile
        {
            get;
            set;
        }

        [Dbf::StringColumn("TELEFON", Resources::Constants.MaxOleDbColumnContentLength, true)]
        public string Phone
        {
            get;
            set;
        }

        [Dbf::StringColumn("EMAIL", Resources::Constants.MaxOleDbColumnContentLength, true)]
        public string Email
        {
            get;
            set;
        }

        [Dbf::StringColumn("FAX", Resources::Constants.MaxOleDbColumnContentLength, true)]
        public string Fax
        {
            get;
            set;
        }

        [Dbf::StringColumn("ICO", Resources::Constants.MaxOleDbColumnContentLength, true)]
        public string CRN
        {
            get;
            set;
        }

        [Dbf::StringColumn("ICDPH", Resources::Constants.MaxOleDbColumnContentLength, true)]
        public string VatId
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so a row can carry no value here; FromCustomer always writes true or false.
        /// </summary>
        [Dbf::LogicalColumn("BLOKOVANE", true)]
        public Nullable<bool> IsBlocked
        {
            get;
            set;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Builds a Customer with credit in currencyLabel; null text becomes an empty string in
        /// Address and Contact, while CRN and VatId pass through as read.
        /// </summary>
        internal Core::Customer AsCustomer(string currencyLabel)
        {
            var address = new Core::Address
            {
                City = City ?? string.Empty,
                Street = Street ?? string.Empty,
                ZipCode = ZipCode ?? string.Empty
            };

            var contact = new Core::Contact
            {
                Fax = Fax ?? string.Empty,
                Mobile = Mobile ?? string.Empty,
                Phone = Phone ?? string.Empty
            };

            // Replacing null with an empty string lets Trim run on every row, so a missing card id
            // ends up as an empty string where the DBF row keeps null.
            string cardId = CardId ?? string.Empty;
            // The name falls back to the raw CardId, untrimmed and possibly null; a row with no
            // name and card id " 12 " gets name " 12 " but card id "12".
            string name = !string.IsNullOrEmpty(Name) ? Name : CardId;

            // IsActive is true unless IsBlocked is true, so a null or false value both give an
            // active customer.
            return new Core::Customer
            {
                Address = address,
                CardId = cardId.Trim(),
                Contact = contact,
                Credit = new Math::Money(Credit.GetValueOrDefault(), currencyLabel),
                CreditRate = CreditRate.GetValueOrDefault(),
                CRN = CRN,
                DiscountRate = DiscountRate.GetValueOrDefault(),
                IsActive = !IsBlocked.GetValueOrDefault(),
                Name = name,
                VatId = VatId
            };
        }

        /// <summary>
        /// Builds a row for writing; Address, Contact and Credit are dereferenced, so each must be
        /// non-null. Values are copied untrimmed, and IsBlocked is never left null.
        /// </summary>
        internal static CustomerXlsRow FromCustomer(Core::Customer customer)
        {
            return new CustomerXlsRow
            {
                City = customer.Address.City,
                Country = customer.Address.Country,
                Street = customer.Address.Street,
                ZipCode = customer.Address.ZipCode,
                CardId = customer.CardId,
                Email = customer.Contact.Email,
                Fax = customer.Contact.Fax,
                Mobile = customer.Contact.Mobile,
                Phone = customer.Contact.Phone,
                Credit = customer.Credit.Amount,
                CreditRate = customer.CreditRate,
                CRN = customer.CRN,
                DiscountRate = customer.DiscountRate,
                IsBlocked = !customer.IsActive,
                Name = customer.Name,
                VatId = customer.VatId
            };
        }

        #endregion
    }
}
