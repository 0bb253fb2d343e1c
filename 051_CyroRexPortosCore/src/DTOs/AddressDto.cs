/*
 * Converts between the Address model and a flat transfer shape holding street, city, zip code and
 * country, copying the four strings field by field in both directions.
 */
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
  public class AddressDto
  {
    public string Street { get; set; }
    public string City { get; set; }
    public string ZipCode { get; set; }
    public string Country { get; set; }

    public Address ToModel()
    {
      return new Address
      {
        Street = this.Street,
        City = this.City,
        ZipCode = this.ZipCode,
        Country = this.Country,
      };
    }

    /// <summary>
    /// Null-tolerant wrapper over Create: a missing address yields a null DTO instead of an
    /// ArgumentNullException.
    /// </summary>
    public static AddressDto CreateNullable(Address address)
    {
      if (address != null) { return AddressDto.Create(address); }
      return null;
    }

    public static AddressDto Create(Address address)
    {
      if (address == null) throw new ArgumentNullException(nameof(address));

      return new AddressDto
      {
        Street = address.Street,
        City = address.City,
        ZipCode = address.ZipCode,
        Country = address.Country,
      };
    }
  }
}
