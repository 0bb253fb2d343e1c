/*
 * Represents a customer address as a DTO. It can be built empty, from the CustomerAddress model,
 * or from a partial-update object whose six fields are Setting<T> wrappers. ToModel rebuilds the
 * model and converts coordinates only when present. DeepClone copies the address together with its
 * own coordinates instance.
 */
using CyroRex.Configuration;
using CyroRex.Data;
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
    public class CustomerAddressDto : IDeepCloneable<CustomerAddressDto>
    {
        public CustomerAddressDto()
        {
        }

        public CustomerAddressDto(CustomerAddress address)
        {
            if (address is null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            var coordinates = GeoCoordinatesDto.Create(address.Coordinates);

            Street = address.Street;
            City = address.City;
            PostalCode = address.PostalCode;
            Country = address.Country;
            Coordinates = coordinates;
            Note = address.Note;
        }

        public CustomerAddressDto(UpdateCustomerAddressDto update)
        {
            if (update is null)
            {
                throw new ArgumentNullException(nameof(update));
            }

            // Each Setting<T> is turned into its plain value by the explicit conversion that
            // Setting defines. The results overwrite all six properties.
            Street = (string)update.Street;
            City = (string)update.City;
            PostalCode = (string)update.PostalCode;
            Country = (string)update.Country;
            Coordinates = (GeoCoordinatesDto)update.Coordinates;
            Note = (string)update.Note;
        }

        public CustomerAddress ToModel()
        {
            // A null Coordinates passes through as null here instead of throwing.
            var dto = Coordinates?.ToModel();

            // Arguments are positional and follow the constructor's order, with Country before
            // PostalCode, which differs from the property order in this class.
            return new CustomerAddress(Street, City, Country, PostalCode, dto, Note);
        }

        public static CustomerAddressDto Create(CustomerAddress address)
        {
            // Unlike the constructor, which throws on null, Create turns a null address into a
            // null DTO, which suits optional addresses.
            if (address is null)
            {
                return null;
            }

            return new CustomerAddressDto(address);
        }

        public CustomerAddressDto DeepClone() => new CustomerAddressDto
        {
            Street = Street,
            City = City,
            PostalCode = PostalCode,
            Country = Country,
            Coordinates = Coordinates?.DeepClone(),
            Note = Note
        };

        object IDeepCloneable.DeepClone() => DeepClone();

        public string Street { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public GeoCoordinatesDto Coordinates { get; set; }
        public string Note { get; set; }

        public class UpdateCustomerAddressDto
        {
            public Setting<string> Street { get; set; }
            public Setting<string> City { get; set; }
            public Setting<string> PostalCode { get; set; }
            public Setting<string> Country { get; set; }
            public Setting<GeoCoordinatesDto> Coordinates { get; set; }
            public Setting<string> Note { get; set; }
        }
    }
}
