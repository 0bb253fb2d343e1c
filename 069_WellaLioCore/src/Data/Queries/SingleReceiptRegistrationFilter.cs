/*
 * Targets a single receipt registration of one cash register by one of three keys: internal id,
 * external id, or a receipt number within a month. Every public constructor goes through
 * CreateFilter, which turns the keys into a receipt registration filter. This type then delegates
 * equality, hashing, cloning and conversion to that held filter.
 */
using WellaLio.Core.Data;
using WellaLio.Core.Services.Validation;
using System;

namespace WellaLio.Core.Data.Queries
{
	public sealed class SingleReceiptRegistrationFilter : IEquatable<SingleReceiptRegistrationFilter>,
		IDeepCloneable<SingleReceiptRegistrationFilter>
	{
		public SingleReceiptRegistrationFilter(ORPCode cashRegisterCode, Guid id)
			: this(cashRegisterCode, id, null, null)
		{
		}

		public SingleReceiptRegistrationFilter(ORPCode cashRegisterCode, ID externalId)
			: this(cashRegisterCode, null, externalId, null)
		{
		}

		public SingleReceiptRegistrationFilter(ORPCode cashRegisterCode, ReceiptNumberId receiptNumberId)
			: this(cashRegisterCode, null, null, receiptNumberId)
		{
		}

		/// <summary>
		/// At least one of id, externalId and receiptNumberId must be given. Several may be
		/// combined, and each one given is set on the filter.
		/// </summary>
		public SingleReceiptRegistrationFilter(ORPCode cashRegisterCode, Guid? id, ID externalId, ReceiptNumberId? receiptNumberId) :
			this(CreateFilter(cashRegisterCode, id, externalId, receiptNumberId))
		{
		}

		private static ReceiptRegistrationFilter CreateFilter(ORPCode cashRegisterCode, Guid? id, ID externalId, ReceiptNumberId? receiptNumberId)
		{
			var filter = new ReceiptRegistrationFilter();

			// This check runs before the null check on cashRegisterCode, so a call with neither
			// keys nor a code reports the missing keys.
			if (id == null && externalId == null && receiptNumberId == null)
			{
				throw new ArgumentException("Id, ExternalId, or ReceiptNumberId must be provided.");
			}

			filter.CashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));

			if (id != null)
			{
				filter.Id = id.Value;
			}

			if (externalId != null)
			{
				filter.ExternalId = externalId;
			}

			// A receipt number id becomes two criteria: the calendar month given by its Year and
			// Month as the date range, and a receipt number range created from its Number.
			if (receiptNumberId != null)
			{
				filter.Date = DateTimeOffsetRange.CreateMonthRange(receiptNumberId.Value.Year, receiptNumberId.Value.Month);
				filter.ReceiptNumber = ReceiptNumberRange.Create(receiptNumberId.Value.Number);
			}

			return filter;
		}

		private readonly ReceiptRegistrationFilter _filter = new ReceiptRegistrationFilter();

		private SingleReceiptRegistrationFilter(ReceiptRegistrationFilter filter)
		{
			_filter = filter ?? throw new ArgumentNullException(nameof(filter));
		}

		public override int GetHashCode()
		{
			return _filter.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as SingleReceiptRegistrationFilter);
		}

		public bool Equals(SingleReceiptRegistrationFilter other)
		{
			return Equals(this, other);
		}

		public static bool Equals(SingleReceiptRegistrationFilter first, SingleReceiptRegistrationFilter second)
		{
			if (ReferenceEquals(first, second))
			{
				return true;
			}

			if (first == null || second == null)
			{
				return false;
			}

			return ReceiptRegistrationFilter.Equals(first._filter, second._filter);
		}

		/// <summary>
		/// Converts the receipt id to a receipt number id and pairs it with the receipt id's own
		/// cash register code, so matching goes through the month and number criteria.
		/// </summary>
		public static SingleReceiptRegistrationFilter Create(ReceiptId receiptId)
		{
			if (receiptId == null)
			{
				throw new ArgumentNullException(nameof(receiptId));
			}

			var receiptNumberId = receiptId.ToReceiptNumberId();

			return new SingleReceiptRegistrationFilter(receiptId.CashRegisterCode, receiptNumberId);
		}

		public RegistrationFilter ToRegistrationFilter()
		{
			return _filter.ToRegistrationFilter();
		}

		public SingleReceiptRegistrationFilter DeepClone()
		{
			return new SingleReceiptRegistrationFilter(_filter.DeepClone());
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
	}
}
