/*
 * Issues order numbers that cycle from 1 to 1000 and keeps the last issued number in key-value
 * storage under a single key. A SemaphoreSlim with one slot serializes the read, increment and
 * write, so concurrent callers on this instance never get a number from the same stored value.
 */
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.OrderManagement
{
    public sealed class OrderNumberingManager : IOrderNumberingManager
    {
        private readonly IKeyValueStorageRepository keyValueStorage;

        private const int maxOrderNumber = 1000;
        private const string orderNumberStorageKey = "orderNumber";

        private readonly SemaphoreSlim orderNumberLock = new SemaphoreSlim(1);

        public OrderNumberingManager(IKeyValueStorageRepository keyValueStorage)
        {
            this.keyValueStorage = keyValueStorage ?? throw new ArgumentNullException(nameof(keyValueStorage));
        }
        
        public async Task<int> GetOrderNumber()
        {
            await orderNumberLock.WaitAsync();

            try
            {
                var value = await keyValueStorage.Get(orderNumberStorageKey, CancellationToken.None);
                // A missing value, or any value that is not a boxed int, counts as 0.
                int lastOrderNumber = (value is int i) ? i : 0;

                // Worked: a stored 0 gives 1, 999 gives 1000, and 1000 gives 1, so numbers wrap
                // instead of growing.
                var currentOrderNumber = (lastOrderNumber % (maxOrderNumber)) + 1;
                
                await keyValueStorage.Set(orderNumberStorageKey, currentOrderNumber, CancellationToken.None);

                return currentOrderNumber;
            }
            finally
            {
                // Released in finally, so a failing storage call does not leave the semaphore
                // taken.
                orderNumberLock.Release();
            }
        }

        public int MaxOrderNumber
        {
            get { return maxOrderNumber; }
        }
    }
}
