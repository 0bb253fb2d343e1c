/*
 * Models a range of comparable values whose lower and upper ends are each optional IntervalValue
 * bounds, with each bound carrying its own inclusive or exclusive type; a missing end means the
 * range is unbounded on that side. IsValid checks how the two ends are ordered. ContainsValue
 * calls it first and then tests a value against each end that is present. ToString renders the
 * range by asking each bound for its left or right text, and equality and hashing use only the two
 * bounds.
 */
using System;
using System.Text;

namespace CyroRex.Math
{
    public class Interval<T>
        : IEquatable<Interval<T>>
        where T : IComparable<T>, IEquatable<T>
    {
        public Interval()
        {
        }

        public Interval(IntervalValue<T> minimum, IntervalValue<T> maximum)
        {
            this.Minimum = minimum;
            this.Maximum = maximum;
        }

        /// <summary>
        /// A null bound leaves that side open: ToString prints infinity for it and ContainsValue
        /// skips its test.
        /// </summary>
        public IntervalValue<T>? Minimum { get; set; }
        public IntervalValue<T>? Maximum { get; set; }

        public override string ToString()
        {
            var min = this.Minimum;
            var max = this.Maximum;

            var sb = new StringBuilder();

            // A present bound renders its type text before the value on the left and after it on
            // the right; a missing end becomes an open infinity.
            if (min.HasValue)
            {
                sb.AppendFormat(min.Value.ToString(IntervalNotationPosition.Left));
            }
            else
            {
                sb.Append("(-∞");
            }

            sb.Append(',');

            if (max.HasValue)
            {
                sb.AppendFormat(max.Value.ToString(IntervalNotationPosition.Right));
            }
            else
            {
                sb.Append("∞)");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Compares only the bound values, not their types, so an interval with both ends at 3 is
        /// valid even when both ends are exclusive; with either end missing it is always valid.
        /// </summary>
        public bool IsValid()
        {
            var min = this.Minimum;
            var max = this.Maximum;

            if (min.HasValue && max.HasValue)
            {
                return min.Value.Value.CompareTo(max.Value.Value) <= 0;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Example: with Minimum inclusive 2 and Maximum exclusive 5, x = 2 passes because
        /// 2.CompareTo(2) &lt;= 0, while x = 5 fails because 5.CompareTo(5) &gt; 0 is false.
        /// </summary>
        public bool ContainsValue(T x)
        {
            if (x == null)
            {
                throw new ArgumentNullException(nameof(x));
            }

            var min = this.Minimum;
            var max = this.Maximum;

            // An interval whose minimum exceeds its maximum throws here instead of reporting
            // false.
            if (this.IsValid() == false)
            {
                throw new InvalidOperationException("Interval is not valid.");
            }

            // Starts true so a fully unbounded interval contains every non-null value; each
            // present bound can only clear it.
            bool result = true;

            if (min.HasValue)
            {
                if (min.Value.Type == IntervalValueType.Exclusive)
                {
                    result &= min.Value.Value.CompareTo(x) < 0;
                }
                else if (min.Value.Type == IntervalValueType.Inclusive)
                {
                    result &= min.Value.Value.CompareTo(x) <= 0;
                }
                else
                {
                    // Bound types other than the two handled ones are rejected rather than treated
                    // as open.
                    throw new NotSupportedException();
                }
            }

            if (max.HasValue)
            {
                if (max.Value.Type == IntervalValueType.Exclusive)
                {
                    result &= max.Value.Value.CompareTo(x) > 0;
                }
                else if (max.Value.Type == IntervalValueType.Inclusive)
                {
                    result &= max.Value.Value.CompareTo(x) >= 0;
                }
                else
                {
                    throw new NotSupportedException();
                }

            }

            return result;
        }

        public bool Equals(Interval<T> other)
        {
            if (other == null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            // Minimums compare with IntervalValue equality, value and type together, and two
            // missing minimums count as equal.
            if (Nullable.Equals(this.Minimum, other.Minimum))
            {
                if (!this.Maximum.HasValue)
                {
                    return !other.Maximum.HasValue;
                }

                // Passing the nullable boxes it, so Equals(object) returns false when other has no
                // maximum.
                return this.Maximum.Value.Equals(other.Maximum);
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as Interval<T>);
        }

        /// <summary>
        /// Combines the same two bounds that Equals compares, so equal intervals hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(this.Minimum, this.Maximum);
        }
    }
}
