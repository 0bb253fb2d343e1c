namespace CyroRex.Portos.Core.Models;

using CyroRex.Data;

using System;

/// <summary>
/// Customer specific details to model up the address.
/// </summary>
/// <seealso cref="IDeepCloneable{T}" />
public sealed class CustomerAddress : IDeepCloneable<CustomerAddress>
{
  /// <summary>
  /// Street, City and Country are the non-nullable parts. PostalCode, Coordinates and Note default
  /// to null.
  /// </summary>
  public CustomerAddress(string street, string city, string country, string? postalCode = default, GeoCoordinates? coordinates = default, string? note = default)
  {
    Street = street;
    City = city;
    Country = country;
    PostalCode = postalCode;
    Coordinates = coordinates;
    Note = note;
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="CustomerAddress"/> class.
  /// </summary>
  /// <param name="address">The address.</param>
  /// <exception cref="ArgumentNullException"><paramref name="address"/> is <c>null</c>.</exception>
  public CustomerAddress(CustomerAddress address)
  {
    if (address is null) {
      throw new ArgumentNullException(nameof(address));
    }
    // Every property is set on its own, so setting one on either instance later leaves the other
    // unchanged.
    Street = address.Street;
    City = address.City;
    PostalCode = address.PostalCode;
    Country = address.Country;
    Coordinates = address.Coordinates;
    Note = address.Note;
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="CustomerAddress"/> class.
  /// </summary>
  /// <param name="address">The address.</param>
  /// <exception cref="ArgumentNullException"><paramref name="address"/> is <c>null</c>.</exception>
  public CustomerAddress(CreateUpdateCustomerAddress address)
  {
    if (address is null) {
      throw new ArgumentNullException(nameof(address));
    }
    Street = address.Street;
    City = address.City;
    PostalCode = address.PostalCode;
    Country = address.Country;
    Coordinates = address.Coordinates;
    Note = address.Note;
  }

  /// <summary>
  /// Gets or sets the street.
  /// </summary>
  /// <value>
  /// The street.
  /// </value>
  public string Street { get; set; }

  /// <summary>
  /// Gets or sets the city.
  /// </summary>
  /// <value>
  /// The city.
  /// </value>
  public string City { get; set; }

  /// <summary>
  /// Gets or sets the postal code.
  /// </summary>
  /// <value>
  /// The postal code.
  /// </value>
  public string? PostalCode { get; set; }

  /// <summary>
  /// Gets or sets the country.
  /// </summary>
  /// <value>
  /// The country.
  /// </value>
  public string Country { get; set; }

  /// <summary>
  /// Gets or sets the geographical coordinates.
  /// </summary>
  /// <value>
  /// The coordinates.
  /// </value>
  public GeoCoordinates? Coordinates { get; set; }

  /// <summary>
  /// Gets or sets the note.
  /// </summary>
  /// <value>
  /// The note.
  /// </value>
  public string? Note { get; set; }

  #region Equality.

  /// <summary>
  /// Hashes the same fields with the same comparers as Equals. The properties are settable, so an
  /// address must not change while it is a hashed key.
  /// </summary>
  public override int GetHashCode()
  {
    HashCode hash = new();
    hash.Add(Street, StringComparer.Ordinal);
    hash.Add(City, StringComparer.Ordinal);
    hash.Add(PostalCode, StringComparer.Ordinal);
    hash.Add(Country, StringComparer.Ordinal);
    hash.Add(Coordinates);
    hash.Add(Note, StringComparer.Ordinal);
    return hash.ToHashCode();
  }

  public override bool Equals(object? obj) => Equals(obj as CustomerAddress);

  public bool Equals(CustomerAddress? other) => Equals(this, other);

  public static bool Equals(CustomerAddress? left, CustomerAddress? right)
  {
    // Two nulls are equal, and a null and a non-null are not.
    if (ReferenceEquals(left, right)) {
      return true;
    }

    if (left is null || right is null) {
      return false;
    }

    return StringComparer.Ordinal.Equals(left.Street, right.Street)
      && StringComparer.Ordinal.Equals(left.City, right.City)
      && StringComparer.Ordinal.Equals(left.PostalCode, right.PostalCode)
      && StringComparer.Ordinal.Equals(left.Country, right.Country)
      && Equals(left.Coordinates, right.Coordinates)
      && StringComparer.Ordinal.Equals(left.Note, right.Note);
  }

  #endregion Equality.

  /// <summary>
  /// Creates a new copy of the current object.
  /// </summary>
  /// <returns>A new copy of the current object.</returns>
  public CustomerAddress DeepClone() => new(this);

  object IDeepCloneable.DeepClone() => DeepClone();
}
