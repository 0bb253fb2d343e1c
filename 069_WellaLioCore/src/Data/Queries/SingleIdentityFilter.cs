/*
 * Identifies one cash register by its code, together with the time range it must be valid in. Both
 * parts are required and fixed once the filter is constructed. Equality, hashing and deep cloning
 * all work on just these two values, so filters built from equal codes and equal ranges compare
 * equal.
 */
using Adapters;
using System;

namespace WellaLio.Core.Data.Queries
{
	public sealed class SingleIdentityFilter : IEquatable<SingleIdentityFilter>, IDeepCloneable<SingleIdentityFilter>
	{
		private readonly ORPCode _cashRegisterCode;
		private readonly DateTimeOffsetRange _validAt;

		public SingleIdentityFilter(ORPCode cashRegisterCode, DateTimeOffsetRange validAt)
		{
			// A null for either argument throws, so CashRegisterCode and ValidAt are never null
			// afterwards.
			_cashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
			_validAt = validAt ?? throw new ArgumentNullException(nameof(validAt));
		}

		public ORPCode CashRegisterCode => _cashRegisterCode;

		public DateTimeOffsetRange ValidAt => _validAt;

		public override int GetHashCode()
		{
			return new HashCodeBuilder()
				.Mix(CashRegisterCode)
				.Mix(ValidAt)
				.ToHashCode();
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as SingleIdentityFilter);
		}

		public bool Equals(SingleIdentityFilter other)
		{
			return Equals(this, other);
		}

		public static bool Equals(SingleIdentityFilter first, SingleIdentityFilter second)
		{
			if (ReferenceEquals(first, second))
			{
				return true;
			}

			if (first == null || second == null)
			{
				return false;
			}

			return first.CashRegisterCode == second.CashRegisterCode &&
				   first.ValidAt == second.ValidAt;
		}

		public SingleIdentityFilter DeepClone()
		{
			// Each part is cloned, so the copy does not share the code or range objects of the
			// source.
			var deepClonedCashRegisterCode = CashRegisterCode?.DeepClone();
			var deepClonedValidAt = ValidAt?.DeepClone();
			return new SingleIdentityFilter(deepClonedCashRegisterCode, deepClonedValidAt);
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
	}
}
