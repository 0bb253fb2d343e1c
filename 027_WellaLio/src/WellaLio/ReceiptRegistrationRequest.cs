/*
 * Models a receipt registration request made of an id, an optional external identifier, a receipt
 * header and receipt data, held by the base class and cast back to receipt types on read. A retry
 * keeps the id, external id and data and swaps in a new header. Equality and hashing cover all
 * four parts.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio
{
  /// <summary>
  /// Represents a registration request for a receipt.
  /// </summary>
  [SuppressMessage("Style", "MA0048: Názov súboru musí zodpovedať názvu typu", Justification = "<Pending>")]
  public sealed class ReceiptRegistrationRequest : RegistrationRequest
  {
    /// <summary>
    /// Used when there is no external identifier; null is passed on to the fuller constructor.
    /// </summary>
    public ReceiptRegistrationRequest(Guid id, ReceiptRegistrationRequestHeader header, ReceiptRegistrationRequestReceipt receiptData)
      : this(id, null, header, receiptData)
    {
    }

    public ReceiptRegistrationRequest(Guid id, Identifier? externalId, ReceiptRegistrationRequestHeader header, ReceiptRegistrationRequestReceipt receiptData)
      : base(id, externalId, header, receiptData)
    {
    }

    public new ReceiptRegistrationRequestHeader Header => (ReceiptRegistrationRequestHeader)base.Header;
    public new ReceiptRegistrationRequestReceipt Data => (ReceiptRegistrationRequestReceipt)base.Data;

    public ReceiptRegistrationRequest CreateRetryRequest(SWID swId, DateTimeOffset now, Guid uuid)
    {
      if (swId == null)
      {
        throw new ArgumentNullException(nameof(swId));
      }

      // The origin UUID is kept so every retry points back to the first send, while uuid names
      // this attempt and the exception flag is copied. Example: a request at sending count 2
      // yields a retry at count 3.
      var originUuid = Header.OriginUUID;
      var sendingCount = Header.SendingCount + 1;
      var header = new ReceiptRegistrationRequestHeader(now, sendingCount, swId, originUuid, uuid, Header.Exception);
      return new ReceiptRegistrationRequest(Id, ExternalId, header, Data);
    }

    #region Equality

    public override int GetHashCode()
    {
      unchecked
      {
        var result = (int)2166136261;
        result = result * 16777619 ^ Id.GetHashCode();
        // When ExternalId is null the lifted XOR is null and ?? sets the running hash to 0 before
        // the next part is mixed in.
        result = (result * 16777619 ^ ExternalId?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ Header?.GetHashCode()) ?? 0;
        result = (result * 16777619 ^ Data?.GetHashCode()) ?? 0;
        return result;
      }
    }

    public override bool Equals(object? obj)
    {
      // An object of another type becomes null through as and so compares unequal.
      return Equals(obj as ReceiptRegistrationRequest);
    }

    public bool Equals(ReceiptRegistrationRequest? other)
    {
      return Equals(this, other);
    }

    public static bool Equals(ReceiptRegistrationRequest? x, ReceiptRegistrationRequest? y)
    {
      if (x == y) return true;
      if (x is null || y is null) return false;

      return x.Id == y.Id
        && x.ExternalId == y.ExternalId
        && ReceiptRegistrationRequestHeader.Equals(x.Header, y.Header)
        && ReceiptRegistrationRequestReceipt.Equals(x.Data, y.Data);
    }

    #endregion Equality
  }
}
