/*
 * Hands out receipt ids one reservation at a time, reconciling the repository's next number with
 * the last receipt found in record storage. TakeNextAsync takes a single-slot semaphore, computes
 * the id and returns a token whose registered handler frees the semaphore once the token is
 * applied or released, so the caller must finish with a token before asking again. Inserted
 * receipt registration requests push the stored next number forward through an event subscription
 * made in the constructor and removed in Dispose.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Services;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Extensions;

namespace WellaLio.Infrastructure
{
    public sealed class ReceiptNumberProvider : IReceiptNumberProvider, IDisposable
    {
        /// <summary>
        /// The single slot is held from reservation until the token is applied or released.
        /// </summary>
        private readonly SemaphoreSlim mutex = new SemaphoreSlim(initialCount: 1, maxCount: 1);
        /// <summary>
        /// Together with validatedCashRegisterCode, this records which register's numbering has
        /// already been checked against record storage.
        /// </summary>
        private Boolean isValidatedWithStorage;
        private ORPCode validatedCashRegisterCode;
        private Boolean disposed;

        private readonly IReceiptNumberRepository numberingRepository;
        private readonly IRecordRepository recordRepository;
        private readonly ILogger<ReceiptNumberProvider> logger;

        public ReceiptNumberProvider(IReceiptNumberRepository receiptNumberRepository, IRecordRepository recordRepository, ILoggerFactory loggerFactory)
        {
            if (loggerFactory is null)
                throw new ArgumentNullException(nameof(loggerFactory));

            this.numberingRepository = receiptNumberRepository ?? throw new ArgumentNullException(nameof(receiptNumberRepository));
            this.recordRepository = recordRepository ?? throw new ArgumentNullException(nameof(recordRepository));

            // Keeps the repository's next number ahead of receipts saved through the record
            // repository; Dispose removes the subscription so the repository stops calling into
            // this instance.
            this.recordRepository.RegistrationRequestInserted += OnRegistrationRequestInserted;
            this.logger = loggerFactory.CreateLogger<ReceiptNumberProvider>();
        }
       

        private void OnRegistrationRequestInserted(Object sender, RegistrationRequestRecord record)
        {
            if (record is ReceiptRegistrationRequestRecord receiptRecord)
            {
                // The number after the inserted receipt replaces the stored one only if it is
                // newer, so an older insertion leaves the stored value alone.
                var receiptId = receiptRecord.Request.Data.GetReceiptId()
                    .Next();
                numberingRepository.SetNextReceiptIdIfNewer(receiptId);
            }
        }

        public async Task<ReceiptId> GetNextAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken)
        {
            // Reserves and at once releases without applying, so the repository is not advanced
            // and a later call can return the same id.
            var token = await TakeNextAsync(selector, cancellationToken)
                .ConfigureAwait(false);
            token.Release();
            return token.Id;
        }

        public async Task<IReceiptNumberToken> TakeNextAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken)
        {
            ReceiptNumberToken token = null;
            // Fails immediately when a reservation is still outstanding, instead of queueing
            // behind it.
            if (mutex.CurrentCount == 0)
            {
                throw new InvalidOperationException("Rezervácia čísla dokladu nemôže byť vyžiadaná, pokiaľ predchádzajúca nebola vybavená.");
            }
            await mutex.WaitAsync(cancellationToken)
                .ConfigureAwait(false);
            try
            {
                var id = await GetValidReceiptIdAsync(selector, cancellationToken)
                    .ConfigureAwait(false);
                token = new ReceiptNumberToken(id, numberingRepository);
                // The handler runs once, on apply or release, and is what gives the semaphore slot
                // back.
                token.Register(used =>
                {
                    mutex.Release();
                });
                return token;
            }
            catch (Exception)
            {
                // A failed lookup must not leave the slot held, or every later reservation would
                // throw.
                token?.Release();
                mutex.Release();
                throw;
            }
        }

        private async Task<ReceiptId> GetValidReceiptIdAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken)
        {
            if (selector is null)
                throw new ArgumentNullException(nameof(selector));

            // The repository value is used as is unless the storage check below finds it lagging.
            var nextReceiptId = numberingRepository.GetNextReceiptId(selector);
            // This storage check runs on the first reservation, and again when another register
            // is served.
            if (!isValidatedWithStorage || !Equals(validatedCashRegisterCode, selector.CashRegisterCode))
            {
                logger.LogDebug("Next ReceiptId was not validated with storage yet. Numbering repository next ReceiptId: {y}/{m}/{n}", nextReceiptId.Year, nextReceiptId.Month, nextReceiptId.Number);
                var lastReceiptId = await recordRepository.FindLastReceiptIdAsync(selector.CashRegisterCode, cancellationToken)
                    .ConfigureAwait(false);
                // Storage wins when the repository lags: a next id of 5 against a stored last
                // receipt 7 gives 7.Next(), which is also written back so later calls start there.
                // When storage has no receipt, the repository value stands.
                if (lastReceiptId != null && nextReceiptId <= lastReceiptId)
                {
                    logger.LogDebug("Storage last ReceiptId: {y}/{m}/{n}", lastReceiptId.Year, lastReceiptId.Month, lastReceiptId.Number);
                    nextReceiptId = lastReceiptId.Next();
                    logger.LogDebug("Storage last ReceiptId: {y}/{m}/{n}", lastReceiptId.Year, lastReceiptId.Month, lastReceiptId.Number);
                    numberingRepository.SetNextReceiptIdIfNewer(nextReceiptId);
                    logger.LogDebug("Comparsion marked as non-valid, resulting to: {y}/{m}/{n}", nextReceiptId.Year, nextReceiptId.Month, nextReceiptId.Number);
                }
                // Marked as validated even when no correction was needed, so the storage query
                // runs once per register switch.
                validatedCashRegisterCode = selector.CashRegisterCode;
                isValidatedWithStorage = true;
            }

            return nextReceiptId;
        }


        #region IDisposable implementation

        private void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Unsubscribing stops the repository from calling into a disposed provider;
                    // the disposed flag makes repeat calls do nothing.
                    recordRepository.RegistrationRequestInserted -= OnRegistrationRequestInserted;

                    mutex.Dispose();
                }
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
