/*
 * Identifies a location registration request by its request date, sending count, SWID and two
 * UUIDs, and gives it value equality plus a hash built from those same five fields. Both instance
 * Equals overloads route through one static Equals, so all equality checks agree.
 */
using System;

namespace WellaLio;

public sealed class LocationRegistrationRequestHeader : RegistrationRequestHeader
{
    /// <summary>
    /// Used for a first send: the sending count is 1 and the origin UUID is the same as the request
    /// UUID.
    /// </summary>
    public LocationRegistrationRequestHeader(DateTimeOffset requestDate, SWID swId, Guid uuid)
    : base(requestDate, 1u, swId, uuid, uuid)
    {
    }

    public LocationRegistrationRequestHeader(DateTimeOffset requestDate, uint sendingCount, SWID swId, Guid originUuid, Guid uuid)
    : base(requestDate, sendingCount, swId, originUuid, uuid)
    {
    }

    public override int GetHashCode()
    {
        // FNV-style mixing: each step multiplies the running hash by the prime and XORs in one
        // field's hash, and unchecked lets the product wrap around instead of throwing.
        var hash = unchecked((int)2166136261);

        hash = unchecked(hash * 16777619 ^ RequestDate.GetHashCode());
        hash = unchecked(hash * 16777619 ^ SendingCount.GetHashCode());
        hash = unchecked(hash * 16777619 ^ SWID?.GetHashCode()) ?? 0;
        hash = unchecked(hash * 16777619 ^ OriginUUID.GetHashCode());
        hash = unchecked(hash * 16777619 ^ UUID.GetHashCode());

        return hash;
    }

    public override bool Equals(object? obj)
        => Equals(obj as LocationRegistrationRequestHeader);

    public bool Equals(LocationRegistrationRequestHeader? other)
        => Equals(this, other);

    public static bool Equals(LocationRegistrationRequestHeader? x, LocationRegistrationRequestHeader? y)
    {
        // The reference check also treats two nulls as equal; a single null fails the null tests
        // below.
        if ((object?)x == y)
            return true;

        return x is not null && y is not null &&
            x.RequestDate == y.RequestDate &&
            x.SendingCount == y.SendingCount &&
            SWID.Equals(x.SWID, y.SWID) &&
            x.OriginUUID.Equals(y.OriginUUID) &&
            x.UUID.Equals(y.UUID);
    }
}
