/*
 * Stores the latest receipt number for each register, year and month through an
 * IClientDataProvider. Every read loads the full client data, and every write does load, change
 * and save. All access is serialized by locking on the provider instance, which only guards
 * callers that share that instance. The interface's next-id and set-if-newer methods build on Find
 * and Update, and the async methods wrap the same synchronous calls in Task.Run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Services;
using WellaLio.Infrastructure;
using WellaLio.Services;

namespace WellaLio.Services
{
    internal sealed class ReceiptNumberClientDataRepository : IReceiptNumberRepository
    {
        private readonly IClientDataProvider clientDataProvider;

        public ReceiptNumberClientDataRepository(IClientDataProvider clientDataProvider)
        {
            this.clientDataProvider = clientDataProvider ?? throw new ArgumentNullException(nameof(clientDataProvider));
        }

        public ReceiptNumber? Find(ReceiptNumberSelector selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            Domain.ClientData appData;
            lock (clientDataProvider)
            {
                // Only the load is locked. With the file provider, each Load builds a new object,
                // so the lookup below works on a private copy.
                appData = clientDataProvider.Load();
            }

            if (appData.CashRegistersLastReceiptNumber.TryGetValue(selector, out ReceiptNumber lastNumber))
            {
                return lastNumber;
            }

            return null;
        }

        public void Update(ReceiptNumberSelector selector, ReceiptNumber number)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            // Load, change and save run under one lock, so two concurrent updates through this
            // repository do not overwrite each other's entries.
            lock (clientDataProvider)
            {
                Domain.ClientData appData = clientDataProvider.Load();
                appData.CashRegistersLastReceiptNumber[selector] = number;
                clientDataProvider.Save(appData);
            }
        }

        public bool Delete(ReceiptNumberSelector selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            lock (clientDataProvider)
            {
                Domain.ClientData appData = clientDataProvider.Load();
                bool removed = appData.CashRegistersLastReceiptNumber.Remove(selector);
                // Saves even when nothing was removed, rewriting the same content.
                clientDataProvider.Save(appData);

                return removed;
            }
        }

        #region IReceiptNumberRepository implementation

        /// <summary>
        /// The stored number is returned as is, not incremented, so the value kept per selector is
        /// the next number to use, as SetNextReceiptIdIfNewer writes it.
        /// </summary>
        ReceiptId IReceiptNumberRepository.GetNextReceiptId(ReceiptNumberSelector selector)
        {
            // No stored number: numbering starts at 1.
            return new ReceiptId(selector.CashRegisterCode, selector.Year, selector.Month, Find(selector) ?? ReceiptNumber.One);
        }

        bool IReceiptNumberRepository.SetNextReceiptIdIfNewer(ReceiptId receiptId)
        {
            if (receiptId == null)
            {
                throw new ArgumentNullException(nameof(receiptId));
            }

            var selector = new ReceiptNumberSelector(receiptId.CashRegisterCode, receiptId.Year, receiptId.Month);
            // Monitor locks are re-entrant, so the nested locks in Find and Update succeed on this
            // thread, and the outer lock keeps the compare and the write together. For example,
            // with 5 stored, a number of 5 returns false, while 6 is stored and returns true.
            lock (clientDataProvider)
            {
                // The counter only moves forward.
                if (Find(selector) is ReceiptNumber saved && receiptId.Number.CompareTo(saved) <= 0)
                {
                    return false;
                }

                Update(selector, receiptId.Number);
                return true;
            }
        }

        Task<ReceiptNumber?> IReceiptNumberRepository.FindAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken)
        {
            // The token only stops the work if it is cancelled before the task starts; a running
            // Find is not interrupted.
            return Task.Run(() => Find(selector), cancellationToken);
        }

        Task IReceiptNumberRepository.UpdateAsync(ReceiptNumberSelector selector, ReceiptNumber number, CancellationToken cancellationToken)
        {
            return Task.Run(() => Update(selector, number), cancellationToken);
        }

        Task<bool> IReceiptNumberRepository.DeleteAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken)
        {
            return Task.Run(() => Delete(selector), cancellationToken);
        }

        #endregion
    }
}
