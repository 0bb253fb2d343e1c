/*
 * Maps one company record between a DBF table row and the core Company model. Subclasses fix the
 * company type, which is used when a CRN has to be generated and is set on the built Company.
 * AsCompany builds a Company from the row's columns. It adds at most one office address, one bank
 * account and one contact, and only when some value is present. MapFromCompany goes the other way:
 * it takes only the first address, account and contact of a Company, and FromCompany factories in
 * the subclasses call it on new rows.
 */
using System;
using System.Linq;
using CyroRex.Common.Extensions;
using CyroRex.DBF.Attributes;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Converters;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.DBF
{
    internal abstract class CompanyDbfRow
    {
        /// <summary>
        /// Supplies the type set on the built Company; it is also part of any generated CRN.
        /// </summary>
        protected abstract CompanyType CompanyType
        {
            get;
        }


        [IntegerColumn("KOD", 4)]
        public int Id
        {
            get;
            set;
        }

        [StringColumn("SKR", 12)]
        public string Label
        {
            get;
            set;
        }

        [StringColumn("NAZ", 40)]
        public string Name
        {
            get;
            set;
        }

        [StringColumn("ULI", 30)]
        public string AddressStreet
        {
            get;
            set;
        }

        [StringColumn("MES", 30)]
        public string AddressCity
        {
            get;
            set;
        }

        [StringColumn("PSC", 5)]
        public string AddressZipCode
        {
            get;
            set;
        }

        [StringColumn("STAT", 20)]
        public string AddressCountry
        {
            get;
            set;
        }

        [StringColumn("ICO", 8)]
        public string Crn
        {
            get;
            set;
        }

        [StringColumn("DIC", 20)]
        public string TaxId
        {
            get;
            set;
        }

        [StringColumn("TEL1", 30)]
        public string Phone1
        {
            get;
            set;
        }

        [StringColumn("TEL2", 30)]
        public string Phone2
        {
            get;
            set;
        }

        [StringColumn("FAX", 30)]
        public string Fax
        {
            get;
            set;
        }

        [StringColumn("UC1", 16)]
        public string BankAccountLine1
        {
            get;
            set;
        }

        [StringColumn("UC2", 16)]
        public string BankAccountLine2
        {
            get;
            set;
        }

        [Obsolete("Field is deprecated and is not used.")]
        [StringColumn("POZ", 250, false)]
        public string Note
        {
            get;
            set;
        }


        /// <summary>
        /// Builds a new Company from the current column values; the row itself is not changed.
        /// </summary>
        public virtual Company AsCompany()
        {
            // A missing CRN is made from the converted type and Id, so a row with empty Crn and Id
            // 42 gets the converted type followed by "-42".
            string crn = !string.IsNullOrEmpty(Crn) ? Crn : string.Format("{0}-{1}", CompanyTypeConverter.Convert(CompanyType), Id);

            // Falls back to the Label column when Name is empty; if both are empty, Label's value
            // is used as it is.
            string name = string.IsNullOrEmpty(Name) ? Label : Name;

            // The three collections start empty and get an item only when the checks below find a
            // value.
            var company = new Company()
            {
                Addresses = new CompanyAddresses(),
                BankAccounts = new CompanyBankAccounts(),
                Contacts = new CompanyContacts(),
                CRN = crn,
                IsActive = true,
                IsDefault = false,
                IsTaxPayer = false,
                Name = name,
                Register = null,
                TaxId = TaxId,
                Type = CompanyType,
                VatId = string.Empty
            };


            var address = new CompanyAddress()
            {
                City = AddressCity?.AsNullIfWhiteSpace(),
                Country = AddressCountry?.AsNullIfWhiteSpace(),
                Street = AddressStreet?.AsNullIfWhiteSpace(),
                Type = CompanyAddressType.Office,
                ZipCode = AddressZipCode?.AsNullIfWhiteSpace()
            };
            // The address is kept only if at least one of its four fields is still non-empty after
            // AsNullIfWhiteSpace.
            if (address.City.IsNotNullNorEmpty() || address.Country.IsNotNullNorEmpty() || address.Street.IsNotNullNorEmpty() || address.ZipCode.IsNotNullNorEmpty())
                company.Addresses.Add(address);

            // The first account line becomes the number and the second the bank name;
            // MapFromCompany writes them in the same order.
            var bankAccount = new CompanyBankAccount()
            {
                BankCountry = null,
                BankName = BankAccountLine2?.AsNullIfWhiteSpace(),
                IBAN = null,
                IsDefault = true,
                Number = BankAccountLine1?.AsNullIfWhiteSpace(),
                SWIFT = null
            };
            // BankCountry, IBAN and SWIFT are set to null just above, so in practice only Number
            // and BankName decide whether the account is added.
            if (bankAccount.BankCountry.IsNotNullNorEmpty() || bankAccount.BankName.IsNotNullNorEmpty() || bankAccount.IBAN.IsNotNullNorEmpty() || bankAccount.Number.IsNotNullNorEmpty() || bankAccount.SWIFT.IsNotNullNorEmpty())
                company.BankAccounts.Add(bankAccount);

            // Phone1 maps to Mobile and Phone2 to Phone; MapFromCompany reverses this same
            // pairing.
            var contact = new CompanyContact()
            {
                Email = null,
                Fax = Fax?.AsNullIfWhiteSpace(),
                IsDefault = true,
                Mobile = Phone1?.AsNullIfWhiteSpace(),
                Name = null,
                Note = null,
                Phone = Phone2?.AsNullIfWhiteSpace(),
                Surname = null
            };
            // Email, Name, Note and Surname are null here, so only Fax, Mobile and Phone can cause
            // the contact to be added.
            if (contact.Email.IsNotNullNorEmpty() || contact.Fax.IsNotNullNorEmpty() || contact.Mobile.IsNotNullNorEmpty() || contact.Name.IsNotNullNorEmpty() || contact.Note.IsNotNullNorEmpty() || contact.Phone.IsNotNullNorEmpty() || contact.Surname.IsNotNullNorEmpty())
                company.Contacts.Add(contact);


            return company;
        }


        /// <summary>
        /// Fills a row from a Company. Only the first address, bank account and contact are used,
        /// and any missing one leaves its columns null.
        /// </summary>
        protected static void MapFromCompany(CompanyDbfRow row, Company company)
        {
            if (row == null)
                throw new ArgumentNullException(nameof(row));
            if (company == null)
                throw new ArgumentNullException(nameof(company));

            var companyAddress = company.Addresses.FirstOrDefault();
            var bankAccount = company.BankAccounts.FirstOrDefault();
            var companyContact = company.Contacts.FirstOrDefault();

            row.AddressCity = companyAddress?.City;
            row.AddressCountry = companyAddress?.Country;
            row.AddressStreet = companyAddress?.Street;
            row.AddressZipCode = companyAddress?.ZipCode;
            row.BankAccountLine1 = bankAccount?.Number;
            row.BankAccountLine2 = bankAccount?.BankName;
            row.Crn = company.CRN;
            row.Fax = companyContact?.Fax;
            // Id and Label are reset instead of being carried over. A CRN that AsCompany generated
            // is written back into Crn.
            row.Id = 0;
            row.Label = string.Empty;
            row.Name = company.Name;
            row.Phone1 = companyContact?.Mobile;
            row.Phone2 = companyContact?.Phone;
            row.TaxId = company.TaxId;
        }
    }
}
