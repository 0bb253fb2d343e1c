/*
 * Translates a company between the Company model and a DTO that nests lists of address, contact
 * and bank-account DTOs. ToModel turns each list into its model collection, replacing a missing
 * list with an empty one, and wraps the decimal discount in a DiscountRate. It then applies
 * SetVersionFrom with this DTO as the source. Create runs the model's collections through the
 * child DTOs' Create methods, casts the discount back to decimal, and applies SetVersionFrom with
 * the model as the source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

using CyroRex.Portos.Core.DTOs.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class CompanyDto : VersionableObjectDto
    {
        public Company ToModel()
        {
            // Null lists are allowed on the DTO side. A null list, or a null result from the
            // conversion, becomes an empty collection, so the model never receives null for
            // addresses, contacts or bank accounts.
            var addresses = Addresses?.ToCompanyAddresses() ?? new CompanyAddresses();
            var contacts = Contacts?.ToCompanyContacts() ?? new CompanyContacts();
            var bankAccounts = BankAccounts?.ToCompanyBankAccounts() ?? new CompanyBankAccounts();
            // The decimal is wrapped in a DiscountRate value, and Create reverses this with an
            // explicit cast back to decimal.
            var discountRate = new DiscountRate(DiscountRate);

            var model = new Company()
            {
                Id = Id,
                IsActive = IsActive,
                Name = Name,
                CRN = CRN,
                VatId = VatId,
                TaxId = TaxId,
                IsTaxPayer = IsTaxPayer,
                Register = Register,
                DueDays = DueDays,
                Type = Type,
                DiscountRate = discountRate,
                IsDefault = IsDefault,
                Addresses = addresses,
                Contacts = contacts,
                BankAccounts = bankAccounts
            };

            // This call comes after the object initializer, so every field is assigned before
            // SetVersionFrom reads this DTO.
            model.SetVersionFrom(this);

            return model;
        }

        public static CompanyDto Create(Company company)
        {
            if (company == null)
            {
                throw new ArgumentNullException(nameof(company));
            }

            // Unlike ToModel, these collections have no null guard. Select throws
            // ArgumentNullException on a null source, and each child Create throws on a null
            // element.
            var addresses = company.Addresses.Select(CompanyAddressDto.Create).ToList();
            var contacts = company.Contacts.Select(CompanyContactDto.Create).ToList();
            var bankAccounts = company.BankAccounts.Select(CompanyBankAccountDto.Create).ToList();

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
                DiscountRate = (decimal)company.DiscountRate,
                IsDefault = company.IsDefault,
                Addresses = addresses,
                Contacts = contacts,
                BankAccounts = bankAccounts
            };

            dto.SetVersionFrom(company);

            return dto;
        }


        [Key]
        public string Id { get; set; }
        public bool IsActive { get; set; }
        public string Name { get; set; }
        public string CRN { get; set; }
        public string VatId { get; set; }
        public string TaxId { get; set; }
        public bool IsTaxPayer { get; set; }
        public string Register { get; set; }
        public uint? DueDays { get; set; }
        public CompanyType Type { get; set; }
        public decimal DiscountRate { get; set; }
        public bool IsDefault { get; set; }
        public List<CompanyAddressDto> Addresses { get; set; }
        public List<CompanyBankAccountDto> BankAccounts { get; set; }
        public List<CompanyContactDto> Contacts { get; set; }
    }
}
