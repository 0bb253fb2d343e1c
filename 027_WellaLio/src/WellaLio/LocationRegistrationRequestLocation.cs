/*
 * Holds the data part of a location registration request: creation date, DIC, cash register code
 * and location. The constructor validates all four, so none of them is null afterwards. Value
 * equality compares these fields through each type's static Equals. The == and != operators and
 * both Equals overloads all route to the same static method, so they always give the same answer.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio;

public sealed class LocationRegistrationRequestLocation : RegistrationRequestData, IEquatable<LocationRegistrationRequestLocation>
{
    readonly DateTimeOffset createDate;
    readonly ORPCode orpCode;
    readonly DistinguishedNameParts dic;
    readonly Location location;

    public LocationRegistrationRequestLocation(DateTimeOffset createDate, DistinguishedNameParts dic, ORPCode cashRegisterCode, Location location)
    {
        // Dates earlier than Constants.BigBang are rejected, while a date exactly equal to it is
        // accepted.
        if (createDate < Constants.BigBang)
            throw new ArgumentOutOfRangeException(nameof(createDate));

        this.createDate = createDate;
        this.dic = dic ?? throw new ArgumentNullException(nameof(dic));
        // The cashRegisterCode argument is stored in the orpCode field, which backs the
        // CashRegisterCode property.
        this.orpCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
        this.location = location ?? throw new ArgumentNullException(nameof(location));
    }

    public override DateTimeOffset CreateDate => createDate;
    public override ORPCode CashRegisterCode => orpCode;
    public override DistinguishedNameParts DIC => dic;
    public Location Location => location;

    public override int GetHashCode()
    {
        // Uses the same FNV-style multiply-and-XOR mixing as the request header, over the four
        // fields that Equals compares.
        var hash = unchecked((int)2166136261);

        hash = unchecked(hash * 16777619 ^ CreateDate.GetHashCode());
        hash = unchecked(hash * 16777619 ^ DIC?.GetHashCode()) ?? 0;
        hash = unchecked(hash * 16777619 ^ CashRegisterCode?.GetHashCode()) ?? 0;
        hash = unchecked(hash * 16777619 ^ Location?.GetHashCode()) ?? 0;

        return hash;
    }

    public override bool Equals(object? obj)
        => Equals(obj as LocationRegistrationRequestLocation);

    public bool Equals(LocationRegistrationRequestLocation? other)
        => Equals(this, other);

    public static bool Equals(LocationRegistrationRequestLocation? x, LocationRegistrationRequestLocation? y)
    {
        // Casting to object makes this a reference comparison, which avoids calling the overloaded
        // == below; that operator calls this method, so using it here would recurse.
        if ((object?)x == y)
            return true;

        // Same object casts as above, so these null tests do not go through the overloaded
        // operators either.
        if ((object?)x is null || (object?)y is null)
            return false;

        return x.CreateDate == y.CreateDate
            && DistinguishedNameParts.Equals(x.DIC, y.DIC)
            && ORPCode.Equals(x.CashRegisterCode, y.CashRegisterCode)
            && Location.Equals(x.Location, y.Location);
    }

    public static bool operator ==(LocationRegistrationRequestLocation? x, LocationRegistrationRequestLocation? y)
        => Equals(x, y);

    public static bool operator !=(LocationRegistrationRequestLocation? x, LocationRegistrationRequestLocation? y)
        => !Equals(x, y);
}
