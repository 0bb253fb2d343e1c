/*
 * Restricts a registration filter to unprocessed registrations. It holds its own deep copy of a
 * RegistrationFilter whose ProcessStatus is always Unprocessed and exposes every other criterion
 * as a read-write pass-through. Equality and hashing come from that inner filter, and
 * ToRegistrationFilter hands out a copy, so callers cannot alter the held status.
 */
using System;

namespace WellaLio.Core.Data.Queries
{
	public sealed class UnprocessedRegistrationFilter : IEquatable<UnprocessedRegistrationFilter>,
		IDeepCloneable<UnprocessedRegistrationFilter>
	{
		private readonly RegistrationFilter _filter;

		public UnprocessedRegistrationFilter() : this(new RegistrationFilter())
		{
		}

		public UnprocessedRegistrationFilter(UnprocessedRegistrationFilter filter)
		{
			if (filter == null)
			{
				throw new ArgumentNullException(nameof(filter));
			}

			// The copy constructor clones the other object's inner filter, which is already
			// Unprocessed, so no status check is needed.
			_filter = filter._filter.DeepClone();
		}

		public UnprocessedRegistrationFilter(RegistrationFilter filter)
		{
			if (filter == null)
			{
				throw new ArgumentNullException(nameof(filter));
			}

			// A filter already asking for Processed, Failed or Unfinished is rejected rather than
			// overwritten. A null or Unprocessed status is accepted.
			if (filter.ProcessStatus != null && filter.ProcessStatus != RegistrationRecordProcessStatus.Unprocessed)
			{
				throw new ArgumentException("Unexpected filter.ProcessStatus.", nameof(filter));
			}

			// Cloning first means forcing the status leaves the caller's filter unchanged, and
			// later edits to that filter do not reach this object.
			_filter = filter.DeepClone();
			_filter.ProcessStatus = RegistrationRecordProcessStatus.Unprocessed;
		}

		/// <summary>
		/// There is no ProcessStatus property, so the forced status cannot be changed through this
		/// type.
		/// </summary>
		public RegistrationType? Type
		{
			get => _filter.Type;
			set => _filter.Type = value;
		}

		public Guid? Id
		{
			get => _filter.Id;
			set => _filter.Id = value;
		}

		public ID ExternalId
		{
			get => _filter.ExternalId;
			set => _filter.ExternalId = value;
		}

		public ORPCode CashRegisterCode
		{
			get => _filter.CashRegisterCode;
			set => _filter.CashRegisterCode = value;
		}

		public ReceiptNumberRange ReceiptNumber
		{
			get => this._filter.ReceiptNumber;
			set => this._filter.ReceiptNumber = value;
		}

		public DateTimeOffsetRange Date
		{
			get => _filter.Date;
			set => _filter.Date = value;
		}

		public RegistrationFilter ToRegistrationFilter()
		{
			return _filter.DeepClone();
		}

		public override int GetHashCode()
		{
			return _filter.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as UnprocessedRegistrationFilter);
		}

		public bool Equals(UnprocessedRegistrationFilter other)
		{
			return Equals(this, other);
		}

		public static bool Equals(UnprocessedRegistrationFilter first, UnprocessedRegistrationFilter second)
		{
			if (ReferenceEquals(first, second))
			{
				return true;
			}

			if (first == null || second == null)
			{
				return false;
			}

			return first._filter.Equals(second._filter);
		}

		/// <summary>
		/// The clone passes through the RegistrationFilter constructor, which copies again and
		/// reapplies the Unprocessed status.
		/// </summary>
		public UnprocessedRegistrationFilter DeepClone()
		{
			return new UnprocessedRegistrationFilter(_filter.DeepClone());
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
	}
}
