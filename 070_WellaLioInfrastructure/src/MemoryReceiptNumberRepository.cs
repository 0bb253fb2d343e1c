/*
 * Keeps the next receipt number for each selector in an in-process dictionary, so the values last
 * only as long as the instance. Every public method takes the lock on the dictionary and then
 * calls the private helpers, which assume that lock is already held. A selector with no stored
 * entry reads as ReceiptNumber.One through GetNextReceiptId, while FindAsync reports it as null,
 * so callers can tell a default from a stored value.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Services;

namespace WellaLio.Infrastructure
{
    public sealed class MemoryReceiptNumberRepository : IReceiptNumberRepository
    {
        /// <summary>
        /// Maps a register, year and month to the number the next receipt should get, and is also
        /// the lock object for all access.
        /// </summary>
        private readonly Dictionary<ReceiptNumberSelector, ReceiptNumber> data;

        public MemoryReceiptNumberRepository()
        {
            data = new Dictionary<ReceiptNumberSelector, ReceiptNumber>();
        }

        public ReceiptId GetNextReceiptId(ReceiptNumberSelector selector)
        {
            lock (data)
            {
                return FindInternal(selector);
            }
        }

        public Boolean SetNextReceiptIdIfNewer(ReceiptId receiptId)
        {
            if (receiptId is null)
                throw new ArgumentNullException(nameof(receiptId));

            // The selector is built from the id's own register, year and month, so an id only
            // competes with the stored value of its own period.
            var selector = new ReceiptNumberSelector(receiptId.CashRegisterCode, receiptId.Year, receiptId.Month);
            lock (data)
            {
                var savedReceiptId = FindInternal(selector);
                // The lookup and the write share one lock, so a concurrent call cannot slip in
                // between them; only an id newer by ReceiptId's ordering is stored.
                if (receiptId > savedReceiptId)
                {
                    UpdateInternal(selector, receiptId.Number);
                    return true;
                }
                return false;
            }
        }

        public Task<ReceiptNumber?> FindAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken)
        {
            if (selector is null)
                throw new ArgumentNullException(nameof(selector));

            lock (data)
            {
                return Task.FromResult(data.TryGetValue(selector, out var number) ? number : (ReceiptNumber?)null);
            }
        }

        public Task UpdateAsync(ReceiptNumberSelector selector, ReceiptNumber number, CancellationToken cancellationToken)
        {
            lock (data)
            {
                UpdateInternal(selector, number);
            }
            return Task.CompletedTask;
        }

        public Task<Boolean> DeleteAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken)
        {
            if (selector is null)
                throw new ArgumentNullException(nameof(selector));

            lock (data)
            {
                return Task.FromResult(data.Remove(selector));
            }
        }

        private ReceiptId FindInternal(ReceiptNumberSelector selector)
        {
            if (selector is null)
                throw new ArgumentNullException(nameof(selector));

            // A missing entry yields number One, so a new period starts at one without being
            // written first.
            if (!data.TryGetValue(selector, out var number))
                number = ReceiptNumber.One;
            return new ReceiptId(selector.CashRegisterCode, selector.Year, selector.Month, number);
        }

        private void UpdateInternal(ReceiptNumberSelector selector, ReceiptNumber number)
        {
            if (selector is null)
                throw new ArgumentNullException(nameof(selector));

            data[selector] = number;
        }
    }
}
