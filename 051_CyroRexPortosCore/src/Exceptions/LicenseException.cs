using System;
using System.Runtime.Serialization;

namespace CyroRex.Portos.Core.Exceptions
{
  /// <summary>
  /// Base of the licence exceptions (expired licence, failed verification).
  /// </summary>
  [Serializable]
  public class LicenseException : Exception
  {
    public LicenseException() { }

    public LicenseException(string message) : base(message) { }

    public LicenseException(string message, Exception innerException) : base(message, innerException) { }

    protected LicenseException(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }
}
