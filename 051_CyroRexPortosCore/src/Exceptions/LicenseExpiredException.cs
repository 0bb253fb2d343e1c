/*
 * Reports an expired license, optionally for a specific shop identified by ShopId. Constructors
 * without a message fall back to the LicenseExpired resource text. Every overload funnels into one
 * of two constructors that set ShopId. ShopId is written to and read back from serialization data,
 * so it survives a round trip.
 */
using CyroRex.Portos.Core.Resources;
using System;
using System.Runtime.Serialization;

namespace CyroRex.Portos.Core.Exceptions
{
  [Serializable]
  public class LicenseExpiredException : LicenseException
  {
    public LicenseExpiredException() : this(Messages.LicenseExpired)
    { }

    public LicenseExpiredException(uint? shopId) : this(Messages.LicenseExpired, shopId)
    { }

    public LicenseExpiredException(string message) : this(message, default(uint?))
    { }

    public LicenseExpiredException(string message, uint? shopId) : base(message)
    {
      this.ShopId = shopId;
    }

    public LicenseExpiredException(string message, Exception innerException) : this(message, default(uint?), innerException)
    { }

    public LicenseExpiredException(uint? shopId, Exception innerException) : this(Messages.LicenseExpired, shopId, innerException)
    { }

    public LicenseExpiredException(string message, uint? shopId, Exception innerException) : base(message, innerException)
    {
      this.ShopId = shopId;
    }

    protected LicenseExpiredException(
      SerializationInfo serializationInfo,
      StreamingContext streamingContext) :
      base(serializationInfo, streamingContext)
    {
      if (serializationInfo == null)
      {
        throw new ArgumentNullException(nameof(serializationInfo));
      }

      // The entry is always present because GetObjectData adds it even when it is null, so
      // GetValue can read it back and the cast restores either null or the number.
      this.ShopId = (uint?)serializationInfo.GetValue(nameof(ShopId), typeof(uint?));
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }

      base.GetObjectData(info, context);

      info.AddValue(nameof(ShopId), this.ShopId);
    }

    public uint? ShopId { get; }
  }
}
