/*
 * Extension helpers that convert between a ReceiptId and the repository's numbers, which are keyed
 * by a selector. GetNextReceiptIdAsync reads the stored number for a register, year and month and
 * builds a full id from it. SetNextReceiptIdAsync splits an id back into its selector and number,
 * then writes that number.
 */
using WellaLio.Core.Data;
using WellaLio.Core.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Infrastructure
{
    internal static class IReceiptNumberRepositoryExtensions
    {
        public static async Task<ReceiptId> GetNextReceiptIdAsync(this IReceiptNumberRepository self, ReceiptNumberSelector selector, CancellationToken cancellationToken)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }
            else if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            var number = await self.FindAsync(selector, cancellationToken)
                .ConfigureAwait(false);

            // When no number is stored for this selector, the id starts at 1; for example, the
            // first lookup for a register in a new month yields number 1.
            return new ReceiptId(selector.CashRegisterCode, selector.Year, selector.Month, number ?? (ReceiptNumber)1);
        }

        public static Task SetNextReceiptIdAsync(this IReceiptNumberRepository self, ReceiptId receiptId, CancellationToken cancellationToken)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }
            else if (receiptId == null)
            {
                throw new ArgumentNullException(nameof(receiptId));
            }

            var selector = new ReceiptNumberSelector(receiptId.CashRegisterCode, receiptId.Year, receiptId.Month);

            return self.UpdateAsync(selector, receiptId.Number, cancellationToken);
        }
    }
}
