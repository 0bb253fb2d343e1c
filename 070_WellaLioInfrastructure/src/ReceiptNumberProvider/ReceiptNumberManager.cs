/*
 * Hands out receipt ids under one process-wide lock and checks the repository's next number
 * against the last receipt actually recorded for the register. TakeNextAsync acquires the lock and
 * returns a token whose registered callback frees it. GetNextAsync is a shortcut that takes a
 * token and releases it at once. SetNextAsync overrides the stored next id after validating it.
 * The result of the storage check is cached per instance as a flag plus a register code;
 * SetNextAsync sets it on success and clears it on failure.
 */
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Infrastructure
{
    public sealed class ReceiptNumberManager : IReceiptNumberManager, IReceiptNumberProvider
    {
        /// <summary>
        /// Static with a count of one, so all instances share a single lock, held by at most one
        /// caller at a time.
        /// </summary>
        private static readonly SemaphoreSlim mutex = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Together with validatedCashRegisterCode, this records that the storage comparison
        /// already ran for that register. GetValidReceiptIdAsync can then skip the record lookup on
        /// later takes.
        /// </summary>
        private bool isValidatedWithStorage;
        private ORPCode validatedCashRegisterCode;
        private readonly IReceiptNumberRepository repository;
        private readonly IRecordRepository recordRepository;

        public ReceiptNumberManager(IReceiptNumberRepository receiptNumberRepository, IRecordRepository recordRepository)
        {
            repository = receiptNumberRepository ?? throw new ArgumentNullException(nameof(receiptNumberRepository));
            this.recordRepository = recordRepository ?? throw new ArgumentNullException(nameof(recordRepository));
        }

        public async Task<ReceiptId> GetNextAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            var token = await TakeNextAsync(selector, cancellationToken)
                .ConfigureAwait(false);

            // The token is released at once, so the id is only read and not held. Callers that
            // must keep the number reserved use TakeNextAsync instead.
            token.Release();

            return token.Id;
        }

        public async Task<IReceiptNumberToken> TakeNextAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            ReceiptNumberToken token = null;

            // On success the lock is not released in this method. The callback registered on the
            // token releases it, so the lock stays taken until the caller releases the token.
            await mutex.WaitAsync(cancellationToken)
                .ConfigureAwait(false);

            try
            {
                var receiptId = await GetValidReceiptIdAsync(selector, cancellationToken)
                    .ConfigureAwait(false);

                token = new ReceiptNumberToken(receiptId, repository);
                token.Register(used => mutex.Release());

                return token;
            }
            catch (Exception)
            {
                // On any failure after the wait, the lock is freed here, because no token reached
                // the caller to free it later.
                token?.Release();
                mutex.Release();
                throw;
            }
        }

        public async Task SetNextAsync(ReceiptId receiptId, CancellationToken cancellationToken)
        {
            if (receiptId == null)
            {
                throw new ArgumentNullException(nameof(receiptId));
            }

            await mutex.WaitAsync(cancellationToken)
                .ConfigureAwait(false);

            try
            {
                await ThrowIfInvalid(receiptId, cancellationToken)
                    .ConfigureAwait(false);

                await repository.SetNextReceiptIdAsync(receiptId, cancellationToken)
                    .ConfigureAwait(false);

                // Marking this register as validated means the next take uses the value just
                // written instead of re-reading the last stored receipt.
                validatedCashRegisterCode = receiptId.CashRegisterCode;
                isValidatedWithStorage = true;
            }
            catch (Exception)
            {
                // Clearing the flag forces the next take to compare with storage again, because
                // the write may not have completed.
                isValidatedWithStorage = false;

                throw;
            }
            finally
            {
                mutex.Release();
            }
        }

        private async Task ThrowIfInvalid(ReceiptId receiptId, CancellationToken cancellationToken)
        {
            if (receiptId == null)
            {
                throw new ArgumentNullException(nameof(receiptId));
            }

            // Získanie posledného dokladu z storage
            var lastStorageReceiptId = await GetStorageLastReceiptIdAsync(receiptId.CashRegisterCode, cancellationToken)
                .ConfigureAwait(false);

            // If no receipt is recorded for the register, any id is accepted.
            if (lastStorageReceiptId != null)
            {
                var isReceiptIdValid = IsReceiptIdValid(receiptId, lastStorageReceiptId);

                if (!isReceiptIdValid)
                {
                    var msg = $"Číslo dokladu '{receiptId.Number} z {receiptId.Month}/{receiptId.Year}'" +
                              $" pre on-line registračnú pokladňu '{receiptId.CashRegisterCode}' je neplatné," +
                              $" pretože v úložisku sa už náchadza doklad číslo '{lastStorageReceiptId.Number} z {lastStorageReceiptId.Month}/{lastStorageReceiptId.Year}'";

                    throw new InvalidReceiptNumberException(msg, receiptId);
                }
            }
        }

        private async Task<ReceiptId> GetValidReceiptIdAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken)
        {
            var nextReceiptId = await repository.GetNextReceiptIdAsync(selector, cancellationToken)
                .ConfigureAwait(false);

            // The storage comparison runs once per register, and again after a SetNextAsync failure
            // resets the flag or when a different register is served.
            if (!isValidatedWithStorage || !Equals(validatedCashRegisterCode, nextReceiptId.CashRegisterCode))
            {
                // Získanie posledného dokladu z storage
                var lastStorageReceiptId = await GetStorageLastReceiptIdAsync(nextReceiptId.CashRegisterCode, cancellationToken)
                    .ConfigureAwait(false);

                // Priradené číslo nie je platné
                if (lastStorageReceiptId != null && !IsReceiptIdValid(nextReceiptId, lastStorageReceiptId))
                {
                    // Example: storage already holds number 5 for the register and the repository
                    // offers 3. The offered id fails the check, so the id from Next() on the
                    // stored one is used instead.
                    nextReceiptId = lastStorageReceiptId.Next();
                }

                validatedCashRegisterCode = nextReceiptId.CashRegisterCode;
                isValidatedWithStorage = true;
            }

            return nextReceiptId;
        }

        private bool IsReceiptIdValid(ReceiptId nextReceiptId, ReceiptId lastStorageReceiptId)
        {
            if (nextReceiptId == null)
            {
                throw new ArgumentNullException(nameof(nextReceiptId));
            }

            if (lastStorageReceiptId == null)
            {
                throw new ArgumentNullException(nameof(lastStorageReceiptId));
            }

            // The id is valid only when CompareTo returns exactly 1, meaning the candidate sorts
            // after the last stored id. An equal id, which returns 0, is rejected.
            return nextReceiptId.CompareTo(lastStorageReceiptId) == 1;
        }

        private Task<ReceiptId> GetStorageLastReceiptIdAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            return recordRepository.FindLastReceiptIdAsync(cashRegisterCode, cancellationToken);
        }

        /// <summary>
        /// Forwards to the public TakeNextAsync, so both interfaces share the same locking and
        /// validation.
        /// </summary>
        async Task<IReceiptNumberToken> IReceiptNumberProvider.TakeNextAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken)
        {
            return await TakeNextAsync(selector, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Nothing to release: the manager owns no disposable state (the mutex is static and shared).
        /// </summary>
        public void Dispose()
        {
        }
    }
}
