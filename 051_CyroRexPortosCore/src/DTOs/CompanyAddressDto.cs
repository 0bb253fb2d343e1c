/*
 * Converts company addresses between the CompanyAddress model and a flat, settable DTO. ToModel
 * builds a new model from the DTO's five properties, and Create copies the same five properties
 * from a model into a new DTO.
 */
using System;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class CompanyAddressDto
    {
        /// <summary>
        /// Builds a new model on every call, so later edits to this DTO do not reach a model
        /// already returned.
        /// </summary>
        public CompanyAddress ToModel()
        {
            return new CompanyAddress()
            {
                Street = Street,
                City = City,
                ZipCode = ZipCode,
                Country = Country,
                Type = Type
            };
        }

        public static CompanyAddressDto Create(CompanyAddress address)
        {
            // A null address is rejected up front with ArgumentNullException instead of failing on
            // the first property read.
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            return new CompanyAddressDto()
            {
                Street = address.Street,
                City = address.City,
                ZipCode = address.ZipCode,
                Country = address.Country,
                Type = address.Type
            };
        }

        public string Street { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public CompanyAddressType Type { get; set; }
    }
}
