/*
 * Reports a failed license verification with an optional numeric Code, which is carried through
 * serialization alongside the base exception data.
 */
using System;
using System.Runtime.Serialization;

namespace CyroRex.Portos.Core.Exceptions
{
  [Serializable]
  public class LicenseVerificationException : LicenseException
  {
    public LicenseVerificationException() { }

    public LicenseVerificationException(string message) : this(message, default(int?)) { }

    public LicenseVerificationException(string message, int? code) : base(message)
    {
      this.Code = code;
    }

    public LicenseVerificationException(string message, Exception innerException) : this(message, default(int?), innerException)
    { }

    public LicenseVerificationException(string message, int? code, Exception innerException) : base(message, innerException)
    {
      this.Code = code;
    }

    protected LicenseVerificationException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      // Reads through GetValueOrDefault because GetObjectData leaves out the Code entry when it is
      // null.
      this.Code = info.GetValueOrDefault<int?>(nameof(Code));
    }

    public int? Code { get; }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);

      // Only a present code is written, so a null Code adds no entry at all.
      if (this.Code.HasValue)
      {
        info.AddValue(nameof(Code), this.Code.Value);
      }
    }
  }
}
