using System.Linq;
using CyroRex.Common.Extensions;
using CyroRex.DBF.Attributes;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Converters;
using CyroRex.Portos.Link.Infrastructure.Resources;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.XLS
{
    /// <summary>
    /// One row of the business partners sheet, with the partner's official address and default
    /// contact.
    /// </summary>
    internal class CompanyXlsRow
    {
        [CharColumn("TYP")]
        public string Type { get; set; }

        [StringColumn("NAZOV", Constants.MaxOleDbColumnContentLength)]
        public string Name { get; set; }

        [StringColumn("ICO", 20)]
        public string Crn { get; set; }

        [StringColumn("DIC", 20, false)]
        public string TaxId { get; set; }

        [StringColumn("ICDPH", 20, false)]
        public string VatId { get; set; }

        [StringColumn("ULICA", Constants.MaxOleDbColumnContentLength, false)]
        public string AddressStreet { get; set; }

        [StringColumn("MESTO", Constants.MaxOleDbColumnContentLength, false)]
        public string AddressCity { get; set; }

        [StringColumn("PSC", 10, false)]
        public string AddressZipCode { get; set; }

        [StringColumn("STAT", Constants.MaxOleDbColumnContentLength, false)]
        public string AddressCountry { get; set; }

        [StringColumn("TELEFON", Constants.MaxOleDbColumnContentLength, false)]
        public string Phone { get; set; }

        [StringColumn("EMAIL", Constants.MaxOleDbColumnContentLength, false)]
        public string Email { get; set; }

        /// <summary>
        /// TYP must hold at least one character, because its first one picks the company type.
        /// Imported companies are active and never the default.
        /// </summary>
        public Company AsCompany()
        {
            // A company counts as a VAT payer exactly when its VAT ID is filled, and a missing VAT
            // ID is stored as empty.
            var company = new Company()
            {
                Addresses = new CompanyAddresses(),
                BankAccounts = new CompanyBankAccounts(),
                Contacts = new CompanyContacts(),
                CRN = Crn,
                IsActive = true,
                IsDefault = false,
                IsTaxPayer = VatId.IsNotNullNorEmpty(),
                Name = Name,
                TaxId = TaxId,
                Type = CompanyTypeConverter.Convert(Type[0]),
                VatId = VatId ?? string.Empty
            };

            // The office address is added only if a part is still filled after AsNullIfWhiteSpace,
            // so an all-blank row adds no address.
            var address = new CompanyAddress()
            {
                City = AddressCity?.AsNullIfWhiteSpace(),
                Country = AddressCountry?.AsNullIfWhiteSpace(),
                Street = AddressStreet?.AsNullIfWhiteSpace(),
                Type = CompanyAddressType.Office,
                ZipCode = AddressZipCode?.AsNullIfWhiteSpace()
            };
            if (address.City.IsNotNullNorEmpty() || address.Country.IsNotNullNorEmpty() || address.Street.IsNotNullNorEmpty() || address.ZipCode.IsNotNullNorEmpty())
                company.Addresses.Add(address);

            // A contact, marked default, is likewise added only with an e-mail or a phone.
            var contact = new CompanyContact()
            {
                Email = Email?.AsNullIfWhiteSpace(),
                IsDefault = true,
                Phone = Phone?.AsNullIfWhiteSpace(),
            };
            if (contact.Email.IsNotNullNorEmpty() || contact.Phone.IsNotNullNorEmpty())
                company.Contacts.Add(contact);

            return company;
        }

        /// <summary>
        /// Only the first address and the first contact fit in the row; the others are left out. A
        /// missing list gives empty cells.
        /// </summary>
        public static CompanyXlsRow FromCompany(Company company)
        {
            var address = company.Addresses?.FirstOrDefault();
            var contact = company.Contacts?.FirstOrDefault();

            return new CompanyXlsRow
            {
                Type = CompanyTypeConverter.Convert(company.Type).ToString(),
                Name = company.Name,
                Crn = company.CRN,
                TaxId = company.TaxId,
                VatId = company.VatId,
                AddressStreet = address?.Street,
                AddressCity = address?.City,
                AddressZipCode = address?.ZipCode,
                AddressCountry = address?.Country,
                Phone = contact?.Phone,
                Email = contact?.Email,
            };
        }
    }
}
