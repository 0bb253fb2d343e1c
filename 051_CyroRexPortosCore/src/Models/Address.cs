/*
 * Holds a postal address whose validation goes through a validator shared by all instances and
 * passed to the DomainObject base. Two addresses are equal when all four string fields match.
 * DeepClone builds a new instance with the same field values.
 */
using CyroRex.Data;
using CyroRex.Portos.Core.Validators;
using System;

namespace CyroRex.Portos.Core.Models
{
  public sealed class Address : DomainObject, IDeepCloneable<Address>
  {
    /// <summary>
    /// Static, so one validator instance serves every Address.
    /// </summary>
    private static readonly AddressValidator validator = new AddressValidator();

    public Address() : base(validator)
    {
    }

    public string Street { get; set; }

    public string City { get; set; }

    public string ZipCode { get; set; }

    public string Country { get; set; }

    public Address DeepClone()
    {
      return new Address
      {
        Street = Street,
        City = City,
        ZipCode = ZipCode,
        Country = Country
      };
    }

    public override bool Equals(object obj) => obj is Address address ? Equals(address) : false;

    public bool Equals(Address other)
    {
      if (ReferenceEquals(this, other))
      {
        return true;
      }

      // String == compares ordinally and case-sensitively, and two null fields count as equal.
      return other is not null &&
             Street == other.Street &&
             City == other.City &&
             ZipCode == other.ZipCode &&
             Country == other.Country;
    }

    public static bool operator ==(Address left, Address right)
    {
      if (ReferenceEquals(left, right))
      {
        return true;
      }

      if (left is null || right is null)
      {
        return false;
      }

      return left.Equals(right);
    }

    public static bool operator !=(Address left, Address right) => !(left == right);

    /// <summary>
    /// Combines the same four fields that Equals compares, so equal addresses produce equal hashes.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Street, City, ZipCode, Country);

    object IDeepCloneable.DeepClone() => DeepClone();
  }
}
