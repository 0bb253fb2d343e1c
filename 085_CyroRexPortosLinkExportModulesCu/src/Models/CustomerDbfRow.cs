/*
 * Converts rows of the customer DBF table to and from the core Customer model. The properties
 * carry column attributes for the DBF mapper that CustomerDbfRepository builds over this type.
 * AsCustomer is used when rows are read and FromCustomer when customers are written. Reading turns
 * null strings into empty ones and missing numbers into zero, while writing copies values as they
 * are.
 */
using Dbf = CyroRex.DBF.Attributes;
using System;
using Core = CyroRex.mPOS.Core.Models;
using Math = CyroRex.Math;

namespace CyroRex.Portos.Link.ExportModules.Customers.Xls.Models
{
    public class CustomerDbfRow
    {

        #region Properties

        [Dbf::IntegerColumn("CISLO", 8, true)]
        public ulong Number
        {
            get;
            set;
        }

        [Dbf::LogicalColumn("LOCKED", true)]
        public bool IsLocked
        {
            get;
            set;
        }

        [Dbf::StringColumn("NAZOV1", 30, true)]
        public string CardId
        {
            get;
            set;
        }

        [Dbf::StringColumn("NAZOV2", 30, true)]
        public string Name
        {
            get;
            set;
        }

        [Dbf::StringColumn("ICO", 8, true)]
        public string Crn
        {
            get;
            set;
        }

        [Dbf::StringColumn("DIC", 20, true)]
        public string VatId
        {
            get;
            set;
        }

        [Dbf::StringColumn("TEL1", 15, true)]
        public string PhoneNumber
        {
            get;
            set;
        }

        [Dbf::StringColumn("TEL2", 15, true)]
        public string PhoneNumber2
        {
            get;
            set;
        }

        [Dbf::StringColumn("FAX", 15, true)]
        public string FaxNumber
        {
            get;
            set;
        }

        [Dbf::StringColumn("ULICA", 30, true)]
        public string Street
        {
            get;
            set;
        }

        [Dbf::StringColumn("MESTO", 30, true)]
        public string City
        {
            get;
            set;
        }

        [Dbf::StringColumn("PSC", 5, true)]
        public string ZipCode
        {
            get;
            set;
        }

        [Dbf::NumericColumn("RABAT", 6, 2, true)]
        public Nullable<decimal> DiscountRate
        {
            get;
            set;
        }

        [Dbf::StringColumn("RC", 11, false)]
        [Obsolete]
        public string RC
        {
            get;
            set;
        }

        [Dbf::NumericColumn("CREDIT", 10, 2, true)]
        public Nullable<decimal> Credit
        {
            get;
            set;
        }

        [Dbf::NumericColumn("CREBOD", 10, 2, false)]
        public Nullable<decimal> CreditRate
        {
            get;
            set;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Builds a Customer from this row, with the credit expressed in currencyLabel; Number is
        /// not carried over.
        /// </summary>
        internal Core::Customer AsCustomer(string currencyLabel)
        {
            var address = new Core::Address
            {
                City = (City ?? string.Empty),
                Street = (Street ?? string.Empty),
                ZipCode = (ZipCode ?? string.Empty)
            };

            // The first phone column fills Mobile and the second fills Phone; FromCustomer uses
            // the same pairing in reverse, so a round trip keeps each number in its column.
            var contact = new Core::Contact
            {
                Fax = (FaxNumber ?? string.Empty),
                Mobile = (PhoneNumber ?? string.Empty),
                Phone = (PhoneNumber2 ?? string.Empty)
            };

            // An empty or null Name falls back to the raw CardId, untrimmed unlike the card id
            // below; if both are null the name is null.
            string name = (!string.IsNullOrEmpty(Name) ? Name : CardId);
            // A missing Credit becomes an amount of 0 in the given currency; CreditRate and
            // DiscountRate below likewise default to 0.
            var credit = new Math::Money(Credit.GetValueOrDefault(), currencyLabel);
            // A null card id stays null here, whereas the Xls row turns it into an empty string.
            string cardId = (CardId != null ? CardId.Trim() : null);

            // IsActive is the inverse of the locked flag, so a locked row yields an inactive
            // customer; CRN and VatId pass through without null handling.
            return new Core::Customer
            {
                Address = address,
                CardId = cardId,
                Contact = contact,
                Credit = credit,
                CreditRate = CreditRate.GetValueOrDefault(),
                CRN = Crn,
                DiscountRate = DiscountRate.GetValueOrDefault(),
                IsActive = !IsLocked,
                Name = name,
                VatId = VatId
            };
        }

        /// <summary>
        /// Builds a row for writing; Address, Contact and Credit are dereferenced, so each must be
        /// non-null. Number is always set to 0 and IsLocked is the inverse of IsActive. This method
        /// neither trims strings nor shortens them to the declared column widths.
        /// </summary>
        internal static CustomerDbfRow FromCustomer(Core::Customer customer)
        {
            return new CustomerDbfRow
            {
                CardId = customer.CardId,
                City = customer.Address.City,
                Credit = customer.Credit.Amount,
                CreditRate = customer.CreditRate,
                Crn = customer.CRN,
                DiscountRate = customer.DiscountRate,
                FaxNumber = customer.Contact.Fax,
                IsLocked = !customer.IsActive,
                Name = customer.Name,
                Number = 0,
                PhoneNumber = customer.Contact.Mobile,
                PhoneNumber2 = customer.Contact.Phone,
                Street = customer.Address.Street,
                VatId = customer.VatId,
                ZipCode = customer.Address.ZipCode
            };
        }

        #endregion

    }
}
