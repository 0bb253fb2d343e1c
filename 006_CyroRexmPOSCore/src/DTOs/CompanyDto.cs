/*
 * Maps a company between the Company model and a transfer object, covering its scalar fields, its
 * version and three child lists: addresses, bank accounts and contacts. ToModel first converts
 * each list to its model collection, then fills a new Company between BeginInit and EndInit and
 * copies this object's version into it. Create reads the version, passes each child list through
 * that child type's Create, fills the new object and then applies the version. A null list stays
 * null in both directions rather than becoming empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

using CyroRex.mPOS.Core.DTOs.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class CompanyDto : VersionableObjectDto
    {
        [Key]
        public string Id { get; set; }

        public bool IsActive { get; set; }

        public string Name { get; set; }

        public string CRN { get; set; }

        public string VatId { get; set; }

        public string TaxId { get; set; }

        public bool IsTaxPayer { get; set; }

        public string Register { get; set; }

        /// <summary>
        /// Nullable, so a company can have no due days set. The value is copied unchanged.
        /// </summary>
        public uint? DueDays { get; set; }

        public CompanyType Type { get; set; }

        public decimal DiscountRate { get; set; }

        public bool IsDefault { get; set; }

        public List<CompanyAddressDto> Addresses { get; set; }

        public List<CompanyBankAccountDto> BankAccounts { get; set; }

        public List<CompanyContactDto> Contacts { get; set; }

        public Company ToModel()
        {
            // The lists are converted before the model is created. A null list skips conversion
            // and leaves the model's collection null.
            CompanyAddresses addresses = this.Addresses?.ToCompanyAddresses();
            CompanyContacts contacts = this.Contacts?.ToCompanyContacts();
            CompanyBankAccounts bankAccounts = this.BankAccounts?.ToCompanyBankAccounts();

            var company = new Company();
            company.BeginInit();

            company.Id = this.Id;
            company.IsActive = this.IsActive;
            company.Name = this.Name;
            company.CRN = this.CRN;
            company.VatId = this.VatId;
            company.TaxId = this.TaxId;
            company.IsTaxPayer = this.IsTaxPayer;
            company.Register = this.Register;
            company.DueDays = this.DueDays;
            company.Type = this.Type;
            company.DiscountRate = this.DiscountRate;
            company.IsDefault = this.IsDefault;
            company.Addresses = addresses;
            company.Contacts = contacts;
            company.BankAccounts = bankAccounts;
            // Copies the version from this object onto the model while still inside the
            // initialization block.
            company.SetVersionFrom(this);

            company.EndInit();

            return company;
        }

        public static CompanyDto Create(Company company)
        {
            if (company == null)
                throw new ArgumentNullException(nameof(company));

            uint version = company.GetVersion();
            // Each child goes through its own Create, which throws on null. A null element
            // therefore fails the whole conversion, while a null list only yields null.
            List<CompanyAddressDto> addressDtos = company.Addresses?.Select(CompanyAddressDto.Create).ToList();
            List<CompanyContactDto> contactDtos = company.Contacts?.Select(CompanyContactDto.Create).ToList();
            List<CompanyBankAccountDto> bankAccountDtos = company.BankAccounts?.Select(CompanyBankAccountDto.Create).ToList();

            var dto = new CompanyDto()
            {
                Id = company.Id,
                IsActive = company.IsActive,
                Name = company.Name,
                CRN = company.CRN,
                VatId = company.VatId,
                TaxId = company.TaxId,
                IsTaxPayer = company.IsTaxPayer,
                Register = company.Register,
                DueDays = company.DueDays,
                Type = company.Type,
                DiscountRate = company.DiscountRate,
                IsDefault = company.IsDefault,
                Addresses = addressDtos,
                Contacts = contactDtos,
                BankAccounts = bankAccountDtos
            };
            // The version is applied after the initializer, using the value read at the start.
            dto.SetVersion(version);

            return dto;
        }
    }
}
