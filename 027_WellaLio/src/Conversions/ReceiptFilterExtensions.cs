/*
 * Converts a registration filter into a ReceiptFilter and tests another filter against it, one
 * criterion at a time.
 */
using App.Serialization;
using WellaLio;
using WellaLio.Core.Data;

namespace Conversions
{
	internal static class ReceiptFilterExtensions
	{
		/// <summary>
		/// A criterion is compared only when both sides have it set; the filter always carries a
		/// register code, so that is checked whenever x has one. Any mismatch returns false,
		/// otherwise true. For example, if x has an Id but the filter does not, that check passes.
		/// </summary>
		public static bool Matches(this ReceiptFilter filter, IEKasaFilter x)
		{
			if (filter == null)
			{
				throw new ArgumentNullException(nameof(filter));
			}

			if (x == null)
			{
				throw new ArgumentNullException(nameof(x));
			}

			if (x.CashRegisterCode != null)
			{
				if (filter.CashRegisterCode != x.CashRegisterCode)
				{
					return false;
				}
			}

			if (x.TryGetReceiptNumberId(out var receiptNumberId))
			{
				if (filter.ReceiptNumberId.HasValue)
				{
					if (receiptNumberId != filter.ReceiptNumberId)
					{
						return false;
					}
				}
			}

			if (x.Id is Guid id)
			{
				if (filter.Id is Guid thatId)
				{
					if (id != thatId)
					{
						return false;
					}
				}
			}

			if (x.ExternalId is ID externalId)
			{
				var thatExternalId = filter.ExternalId;
				if (thatExternalId != null)
				{
					if (externalId != thatExternalId)
					{
						return false;
					}
				}
			}

			return true;
		}

		public static ReceiptFilter ToReceiptFilter(this WellaLio.SingleReceiptRegistrationFilter filter)
		{

			// Only values present on the source are copied; absent ones stay null on the result.
			var result = new ReceiptFilter(filter.CashRegisterCode);

			if (filter.Id.HasValue)
			{
				result = result with { Id = filter.Id.Value };
			}

			if (filter.ExternalId.HasValue)
			{
				result = result with { ExternalId = filter.ExternalId.Value };
			}

			if (filter.ReceiptNumberId.HasValue)
			{
				result = result with { ReceiptNumberId = filter.ReceiptNumberId.Value };
			}

			return result;
		}
	}
}
