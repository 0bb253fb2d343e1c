/*
 * Builds a ReceiptNumberId for a loaded entry. It prefers the number, month and year stored in the
 * header and otherwise rebuilds the id from the header's creation date.
 */
using WellaLio;
using System.Diagnostics;
using WellaLio.Core.Data;

namespace CollectionExtensions
{
	internal static class ReceiptHeaderExtensions
	{
		public static ReceiptNumberId ToReceiptNumberId(this EntrySource entry)
		{
			if (!entry.Header.TryGetReceiptNumberId(out ReceiptNumberId receiptNumberId))
			{
				// Fallback: year and month come from CreateDate, so an entry created in month 3
				// with stored number 5 yields month 3, number 5. GetReceiptNumber still throws if
				// the number itself is missing.
				receiptNumberId = new ReceiptNumberId(
					year: (Year)entry.Header.CreateDate.Year,
					month: (Month)entry.Header.CreateDate.Month,
					entry.Header.GetReceiptNumber());

				// Only a sending count above 1 is reported; a missing count or a count of 0 or 1
				// passes silently.
				if (entry.Header.SendingCount is uint number && number > 1)
				{
					string error = $@"Entry (UUID {entry.Header.UUID}) does not contain ReceiptNumberId, but this is an issue because the sending count is {entry.Header.SendingCount}.
		Therefore the ReceiptNumberId is assumed based on {nameof(entry.Header.ReceiptNumber)}.";

					Trace.TraceWarning(error);
				}
			}

			return receiptNumberId;
		}
	}
}
