/*
 * Signals a duplicate key as an InvalidOperationException that can optionally carry the
 * conflicting object in Duplicate. Its constructors mirror the standard exception set, with and
 * without that object.
 */
using System;
using System.Runtime.Serialization;

namespace CyroRex.Portos.Core.Exceptions
{
  public class DuplicateKeyException : InvalidOperationException
  {
    public DuplicateKeyException()
    {
    }

    public DuplicateKeyException(object duplicate)
    {
      this.Duplicate = duplicate;
    }

    public DuplicateKeyException(object duplicate, string message) : base(message)
    {
      this.Duplicate = duplicate;
    }

    public DuplicateKeyException(string message) : base(message)
    {
    }

    public DuplicateKeyException(object duplicate, string message, Exception innerException) : base(message, innerException)
    {
      this.Duplicate = duplicate;
    }

    public DuplicateKeyException(string message, Exception innerException) : base(message, innerException)
    {
    }

    protected DuplicateKeyException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    /// <summary>
    /// Stays null for every constructor that takes no duplicate argument, including the
    /// serialization constructor.
    /// </summary>
    public object Duplicate { get; }
  }
}
