/*
 * Selects an identity by cash register code and validity range. The filter is immutable once
 * built, and both parts are required. It offers value equality and a deep clone. Equality and the
 * hash use the same two fields, compared with the == operators of ORPCode and DateTimeOffsetRange.
 */
using System;

namespace WellaLio
{
    public sealed class SingleIdentityFilter : IEquatable<SingleIdentityFilter>, IDeepCloneable<SingleIdentityFilter>
    {
        readonly ORPCode _casheRegisterCode;
        readonly DateTimeOffsetRange _validAt;

        public SingleIdentityFilter(ORPCode cashRegisterCode, DateTimeOffsetRange validAt)
        {
            _casheRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
            // Both arguments are checked here, so after construction neither property is null.
            _validAt = validAt ?? throw new ArgumentNullException(paramName: nameof(validAt));
        }

        public ORPCode CashRegisterCode => _casheRegisterCode;

        public DateTimeOffsetRange ValidAt => _validAt;

        public override int GetHashCode()
        {
            return HashCode.Combine(CashRegisterCode, ValidAt);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SingleIdentityFilter);
        }

        public bool Equals(SingleIdentityFilter other)
        {
            return Equals(this, other);
        }

        public static bool Equals(SingleIdentityFilter first, SingleIdentityFilter second)
        {
            if (object.ReferenceEquals(objA: first, objB: second))
            {
                return true;
            }
            if (first is null || second is null)
            {
                return false;
            }
            return first.CashRegisterCode == second.CashRegisterCode
                && first.ValidAt == second.ValidAt;
        }

        public SingleIdentityFilter DeepClone()
        {
            // The constructor forbids nulls, so both parts are cloned and passed back through the
            // same null checks.
            var cashRegisterCode = CashRegisterCode?.DeepClone();
            var validAt = ValidAt?.DeepClone();
            return new SingleIdentityFilter(cashRegisterCode, validAt);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
