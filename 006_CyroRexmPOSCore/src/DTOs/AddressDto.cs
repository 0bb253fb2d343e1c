/*
 * Converts between the Address model and a transfer object with settable properties. ToModel
 * builds a new Address by assigning street, city, zip code and country between BeginInit and
 * EndInit, and Create copies the same four strings out of an existing model.
 */
using System;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class AddressDto
    {
        public string Street { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }

        public Address ToModel()
        {
            var address = new Address();
            address.BeginInit();

            address.Street = this.Street;
            address.City = this.City;
            address.ZipCode = this.ZipCode;
            address.Country = this.Country;

            address.EndInit();

            return address;
        }

        public static AddressDto Create(Address address)
        {
            // A null model has nothing to copy, so Create throws instead of returning an empty
            // object.
            if (address == null)
                throw new ArgumentNullException(nameof(address));

            return new AddressDto()
            {
                Street = address.Street,
                City = address.City,
                ZipCode = address.ZipCode,
                Country = address.Country
            };
        }
    }
}
