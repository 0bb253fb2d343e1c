/*
 * Immutable, non-empty text id of a receipt. It is compared and hashed by its exact text and
 * converts implicitly to string.
 */
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using System;

namespace App.Receipts.Printing
{
  internal sealed class ReceiptId : IComparable<ReceiptId>, IEquatable<ReceiptId>, IDeepCloneable<ReceiptId>, IDeepCloneable, ICloneable
  {
    private readonly string text;

    public ReceiptId(string value)
    {
      if (string.IsNullOrEmpty(value))
      {
        throw new ArgumentNullException(nameof(value));
      }

      text = value;
    }

    public override int GetHashCode()
    {
      return text?.GetHashCode() ?? 0;
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as ReceiptId);
    }

    public bool Equals(ReceiptId other)
    {
      if (ReferenceEquals(this, other))
      {
        return true;
      }

      // Equality is ordinal, so ids that differ only in case are different.
      return other != null && string.Equals(text, other.text, StringComparison.Ordinal);
    }

    public int CompareTo(ReceiptId other)
    {
      // Ordering uses string.Compare, which is culture-sensitive; a null other sorts before this
      // id.
      return string.Compare(text, other?.text);
    }

    public ReceiptId DeepClone()
    {
      // The implicit conversion to string passes this id's text to the constructor, so the copy is
      // a new instance with the same text.
      return new ReceiptId(this);
    }

    public object Clone()
    {
      return DeepClone();
    }

    object IDeepCloneable.DeepClone()
    {
      return DeepClone();
    }

    public static implicit operator string(ReceiptId obj)
    {
      return obj?.text;
    }

    public override string ToString()
    {
      return text;
    }
  }
}
