/*
 * Holds a customer's company identifiers (name, CRN, VatId and TaxId) as a DTO. It can be built
 * empty, from the CustomerCompany model, or from an UpdateCustomerCompanyDto of Setting<string>
 * wrappers. ToModel does not set the model directly: it fills a CreateUpdateCustomerCompany and
 * passes that to the CustomerCompany constructor.
 */
using CyroRex.Configuration;
using CyroRex.Data;
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
    public class CustomerCompanyDto : IDeepCloneable<CustomerCompanyDto>
    {
        public CustomerCompanyDto()
        {
        }

        public CustomerCompanyDto(CustomerCompany company)
        {
            if (company is null)
            {
                throw new ArgumentNullException(nameof(company));
            }

            Name = company.Name;
            CRN = company.CRN;
            VatId = company.VatId;
            TaxId = company.TaxId;
        }

        public CustomerCompanyDto(UpdateCustomerCompanyDto update)
        {
            if (update is null)
            {
                throw new ArgumentNullException(nameof(update));
            }

            // Each Setting<string> is converted by Setting's explicit cast, and all four
            // properties are overwritten.
            Name = (string)update.Name;
            CRN = (string)update.CRN;
            VatId = (string)update.VatId;
            TaxId = (string)update.TaxId;
        }

        public CustomerCompany ToModel()
        {
            // The creation input is built first, and the CustomerCompany constructor receives it
            // as its only argument.
            var dto = new CreateUpdateCustomerCompany
            {
                Name = Name,
                CRN = CRN,
                VatId = VatId,
                TaxId = TaxId
            };

            return new CustomerCompany(dto);
        }

        public static CustomerCompanyDto Create(CustomerCompany company)
        {
            // Null maps to null here, while the constructor throws. CustomerInfoDto.Create depends
            // on this to handle an absent company.
            if (company is null)
            {
                return null;
            }

            return new CustomerCompanyDto(company);
        }

        /// <summary>
        /// All four members are strings, so a member-wise copy is already a full deep clone.
        /// </summary>
        public CustomerCompanyDto DeepClone() => new CustomerCompanyDto
        {
            CRN = CRN,
            Name = Name,
            TaxId = TaxId,
            VatId = VatId
        };

        object IDeepCloneable.DeepClone() => DeepClone();

        public string Name { get; set; }
        public string CRN { get; set; }
        public string VatId { get; set; }
        public string TaxId { get; set; }

        public class UpdateCustomerCompanyDto
        {
            public Setting<string> Name { get; set; }
            public Setting<string> CRN { get; set; }
            public Setting<string> VatId { get; set; }
            public Setting<string> TaxId { get; set; }
        }
    }
}
