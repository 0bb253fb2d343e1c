/*
 * A mutable closed range over comparable values that can only grow: Extend moves From down or To
 * up to include a value or another interval.
 */
using System;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
  internal abstract class Interval<T>
    where T : IComparable<T>
  {
    private T from;
    private T to;

    protected Interval(T from, T to)
    {
      // Equal bounds form a valid single-point interval.
      if (from.CompareTo(to) > 0)
      {
        throw new ArgumentException("Invalid interval range specified");
      }

      this.from = from;
      this.to = to;
    }

    public T From => from;
    public T To => to;

    public void Extend(Interval<T> other)
    {
      ExtendStart(other.From);
      ExtendEnd(other.To);
    }

    /// <summary>
    /// Example: with [5,10], Extend(3) gives [3,10], while Extend(7) leaves it unchanged.
    /// </summary>
    public void Extend(T value)
    {
      ExtendStart(value);
      ExtendEnd(value);
    }

    public void ExtendStart(T value)
    {
      if (from.CompareTo(value) > 0)
      {
        from = value;
      }
    }

    public void ExtendEnd(T value)
    {
      if (to.CompareTo(value) < 0)
      {
        to = value;
      }
    }
  }
}
