/*
 * Extends the common registration request header with an exception flag and value equality. The
 * four-argument constructor describes a first send, with sending count 1 and the origin UUID equal
 * to the request UUID; the six-argument one lets retries carry a higher count and the first UUID
 * forward. Hashing and equality use the date, count, SWID, both UUIDs and the flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio
{
  /// <summary>
  /// Represents the header of a registration request for a receipt.
  /// </summary>
  [SuppressMessage("Maintainability", "CA1508: Unreachable conditional code (is always null)", Justification = "It can be null")]
  [SuppressMessage("Maintainability", "MA0048: Názov súboru musí zodpovedať názvu typu", Justification = "<Pending>")]
  public sealed class ReceiptRegistrationRequestHeader : RegistrationRequestHeader
  {
    private readonly bool _exception;

    public ReceiptRegistrationRequestHeader(DateTimeOffset requestDate, SWID swId, Guid uuid, bool exception)
      : this(requestDate, 1, swId, uuid, uuid, exception)
    {
    }

    public ReceiptRegistrationRequestHeader(DateTimeOffset requestDate, uint sendingCount, SWID swId, Guid originUuid, Guid uuid, bool exception)
      : base(requestDate, sendingCount, swId, originUuid, uuid)
    {
      _exception = exception;
    }

    public bool Exception => _exception;

    #region Equality

    public override int GetHashCode()
    {
      unchecked
      {
        var result = (int)2166136261;
        result = result * 16777619 ^ RequestDate.GetHashCode();
        result = result * 16777619 ^ SendingCount.GetHashCode();
        // A null SWID makes the lifted XOR null and ?? sets the running hash to 0; the remaining
        // parts are then mixed into that 0.
        result = (result * 16777619 ^ SWID?.GetHashCode()) ?? 0;
        result = result * 16777619 ^ OriginUUID.GetHashCode();
        result = result * 16777619 ^ UUID.GetHashCode();
        result = result * 16777619 ^ Exception.GetHashCode();
        return result;
      }
    }

    public override bool Equals(object? obj)
    {
      return Equals(obj as ReceiptRegistrationRequestHeader);
    }

    public bool Equals(ReceiptRegistrationRequestHeader? other)
    {
      return Equals(this, other);
    }

    public static bool Equals(ReceiptRegistrationRequestHeader? x, ReceiptRegistrationRequestHeader? y)
    {
      if (x == y) return true;
      if (x is null || y is null) return false;

      // DateTimeOffset equality compares instants, so the same moment written with different
      // offsets counts as equal here.
      return x.RequestDate == y.RequestDate
        && x.SendingCount == y.SendingCount
        && SWID.Equals(x.SWID, y.SWID)
        && x.OriginUUID.Equals(y.OriginUUID)
        && x.UUID.Equals(y.UUID)
        && x.Exception == y.Exception;
    }

    #endregion Equality
  }
}
