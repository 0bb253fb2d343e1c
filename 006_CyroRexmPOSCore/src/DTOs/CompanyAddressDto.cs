/*
 * Maps a company address, which is a street, city, zip code and country plus a CompanyAddressType,
 * between the CompanyAddress model and a transfer object. ToModel assigns the five properties
 * between BeginInit and EndInit. Create copies them from a model and throws on null.
 * CompanyDto.Create passes each of a company's addresses through Create.
 */
using System;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class CompanyAddressDto
    {
        public string Street { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public CompanyAddressType Type { get; set; }

        public CompanyAddress ToModel()
        {
            var companyAddress = new CompanyAddress();
            companyAddress.BeginInit();

            companyAddress.Street = this.Street;
            companyAddress.City = this.City;
            companyAddress.ZipCode = this.ZipCode;
            companyAddress.Country = this.Country;
            companyAddress.Type = this.Type;

            companyAddress.EndInit();

            return companyAddress;
        }

        public static CompanyAddressDto Create(CompanyAddress address)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));

            return new CompanyAddressDto()
            {
                Street = address.Street,
                City = address.City,
                ZipCode = address.ZipCode,
                Country = address.Country,
                Type = address.Type
            };
        }
    }
}
