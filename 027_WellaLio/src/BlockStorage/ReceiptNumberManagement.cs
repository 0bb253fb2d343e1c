/*
 * Keeps the next receipt number for each register, year and month, and hands it out one holder at
 * a time. ReceiptSequenceStore holds the numbers in memory and only ever moves them forward.
 * ReceiptNumberService reads the repository once per register until a connection state change
 * clears its synchronized flag, then issues a ReceiptNumberToken that keeps the token lock until
 * it is committed or released. Committing a token, or a receipt registration request appearing in
 * the repository, advances the store past that receipt's number.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using WellaLio;

using App.ValidationRules;
using Commands;
using DeviceDiscovery;
using Utilities;
using VatRates;
using WellaLio.Core.Services;
using WellaLio.Core.Data;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace BlockStorage
{
	internal sealed class ReceiptSequenceStore : IReceiptTracker
	{
		/// <summary>
		/// Keyed by register, year and month; callers in this file store the number after the last
		/// one used, so the value read back is the next number to issue.
		/// </summary>
		private readonly Dictionary<ReceiptNumberSelector, ReceiptNumber> lastNumbers;

		public ReceiptSequenceStore()
		{
			lastNumbers = new Dictionary<ReceiptNumberSelector, ReceiptNumber>();
		}

		public ReceiptId GetLast(ReceiptNumberSelector selector)
		{
			lock(lastNumbers)
				return ReadLast(selector);
		}

		public bool TryAdvance(ReceiptId id)
		{
			if(id == null)
				throw new ArgumentNullException(nameof(id));

			var selector = new ReceiptNumberSelector(id.CashRegisterCode, id.Year, id.Month);

			lock(lastNumbers)
			{
				var current = ReadLast(selector);

				// Only forward moves are stored, so duplicate or stale ids from events or commits
				// can't move a sequence back.
				if(id > current)
				{
					StoreLast(selector, id.Number);
					return true;
				}

				return false;
			}
		}

		private ReceiptId ReadLast(ReceiptNumberSelector selector)
		{
			if(selector == null)
				throw new ArgumentNullException(nameof(selector));

			// A sequence never seen before starts at ReceiptNumber.One.
			if(!lastNumbers.TryGetValue(selector, out var number))
				number = ReceiptNumber.One;

			return new ReceiptId(selector.CashRegisterCode, selector.Year, selector.Month, number);
		}

		private void StoreLast(ReceiptNumberSelector selector, ReceiptNumber number)
		{
			if(selector == null)
				throw new ArgumentNullException(nameof(selector));

			lastNumbers[selector] = number;
		}
	}

    internal sealed class ReceiptNumberService : ReceiptServiceBase, IDisposable
	{
		/// <summary>
		/// Cleared on any connection state change, so the next request reads the repository again;
		/// only meaningful together with synchronizedCashRegisterCode.
		/// </summary>
		private bool synchronized;
		private ORPCode synchronizedCashRegisterCode;
        /// <summary>
        /// Guards the synchronized state and the repository read in SyncLastNumberAsync.
        /// </summary>
        private readonly SyncLock syncLock;
        /// <summary>
        /// Held for the whole life of a token, so at most one token is outstanding at a time.
        /// </summary>
        private readonly SyncLock tokenLock;
        private readonly IReceiptTracker tracker;
        private readonly IRecordRepository repository;
        private readonly ILogger<ReceiptNumberService> logger;
		private bool disposed;

		public ReceiptNumberService(IReceiptTracker tracker, IRecordRepository repository, ILoggerFactory loggerFactory)
		{
			if(loggerFactory == null)
				throw new ArgumentNullException(nameof(loggerFactory));

			this.tracker = tracker ?? throw new ArgumentNullException(nameof(tracker));
            this.repository = repository ?? throw new ArgumentNullException(nameof(repository));
            logger = loggerFactory.CreateLogger<ReceiptNumberService>();
            syncLock = new SyncLock();
            tokenLock = new SyncLock();

            this.repository.Connection.StateChanged += OnConnectionStateChanged;
            this.repository.RegistrationRequestChanged += OnRequestRecordAdded;
        }

		private async void OnConnectionStateChanged(object sender, RecordRepositoryConnectionStateChange change)
		{
			// Taken so that clearing the flag can't interleave with a sync that is about to set
			// it.
			using(await syncLock.AcquireAsync(CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false))
			{
				synchronized = false;
			}
		}

		private void OnRequestRecordAdded(object sender, RegistrationRequestRecord record)
		{
			if(record is ReceiptRegistrationRequestRecord receiptRecord)
			{
				// The tracker stores the number after the registered receipt, the same way a
				// committed token does.
				var next = receiptRecord.Request.Data.ToReceiptId().Next();
				tracker.TryAdvance(next);
			}
		}

		public async Task<ReceiptId> FindReceiptIdAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken)
		{
			// The token is released straight away without committing, so the lock is freed and the
			// tracker is left as it was; the caller only sees the number that would be issued
			// next.
			var token = await FindReceiptNumberTokenAsync(selector, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

			token.Release();
			return token.Id;
		}

		public async Task<IReceiptNumberToken> FindReceiptNumberTokenAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken)
        {
            var context = new ReceiptLockContext();
            context.service = this;
            ReceiptNumberToken token = null;

            // A second request while a token is held fails at once instead of waiting.
            if (tokenLock.IsLocked)
                throw new InvalidOperationException(Messages.Strings.xn());

            // The handle is kept in the context; the token's release callback disposes it, not
            // this method.
            context.lockHandle = await tokenLock.AcquireAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            try
            {
                var id = await SyncLastNumberAsync(selector, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                token = new ReceiptNumberToken(id);
                token.AddCallback(context.OnTokenReleased);
				logger.LogDebug(Messages.Strings.xO(), id);

				return token;
            }
            catch (Exception)
            {
                // On failure the lock is freed here before rethrowing, since no usable token
                // reaches the caller.
                token?.Release();
                context.lockHandle.Dispose();
                throw;
            }
        }

		public void Dispose()
		{
            Dispose(true);
        }

		private void Dispose(bool disposing)
        {
            // A second Dispose call does nothing.
            if (!disposed)
            {
                if (disposing)
                {
                	repository.Connection.StateChanged -= OnConnectionStateChanged;
                    repository.RegistrationRequestChanged -= OnRequestRecordAdded;

					syncLock.Dispose();
					tokenLock.Dispose();
                }

                disposed = true;
            }
        }

		/// <summary>
		/// Links a token's completion back to the service and the token lock handle taken for it.
		/// </summary>
		private sealed class ReceiptLockContext
        {
            public ReceiptNumberService service;
            public IDisposable lockHandle;

            internal void OnTokenReleased(ReceiptId id, bool committed)
            {
                service.logger.LogDebug(Messages.Strings.xK(), id, committed ? Messages.Strings.xL() : Messages.Strings.xk());

                if (committed)
                {
                    // For example, committing receipt 7 stores 8, so the next token for that
                    // sequence gets 8.
                    var next = id.Next();
                    service.tracker.TryAdvance(next);
                }

                // The token lock taken in FindReceiptNumberTokenAsync is freed here when the token
                // completes, whether committed or not.
                lockHandle.Dispose();
            }
		}

		internal async Task<ReceiptId> SyncLastNumberAsync(ReceiptNumberSelector selector, CancellationToken cancellationToken)
		{
			if(selector == null)
				throw new ArgumentNullException(nameof(selector));

			using(await syncLock.AcquireAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
			{
				var id = tracker.GetLast(selector);

				// Once synced, later calls for the same register trust the in-memory value; a
				// different register forces a fresh repository read.
				if(synchronized && Equals(synchronizedCashRegisterCode, selector.CashRegisterCode))
				    return id;

				logger.LogDebug(Messages.Strings.xl(), id);

				var stored = await repository.GetReceiptIdAsync(selector.CashRegisterCode, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

				logger.LogDebug(Messages.Strings.xM(), stored);

				// The repository wins when it is at or past the tracked id: if the tracker starts
				// at One and the repository holds 5, the id becomes 6 and the tracker is moved to
				// 6.
				if(stored != null && id <= stored)
				{
					id = stored.Next();
					logger.LogDebug(Messages.Strings.xm(), stored, id);

					if(tracker.TryAdvance(id))
						logger.LogDebug(Messages.Strings.xN(), id.ToString());
				}

				// Set even when nothing is stored, so later calls for this register skip the
				// repository until the connection changes again.
				synchronizedCashRegisterCode = selector.CashRegisterCode;
				synchronized = true;
				return id;
			}
		}
	}

	/// <summary>
	/// Completes exactly once, as committed or released, and reports the outcome to each callback.
	/// </summary>
	internal sealed class ReceiptNumberToken : IReceiptNumberToken
	{
		private readonly IList<ReceiptReleaseCallback> callbacks;
		private readonly object syncRoot;
		private bool completed;
		private bool committed;
		private readonly ReceiptId id;

		public ReceiptNumberToken(ReceiptId id)
		{
			this.id = id ?? throw new ArgumentNullException(nameof(id));
			syncRoot = new object();
			callbacks = new List<ReceiptReleaseCallback>();
		}

		public ReceiptId Id => id;

		public void AddCallback(ReceiptReleaseCallback callback)
		{
			if(callback == null)
				throw new ArgumentNullException(nameof(callback));

			lock(syncRoot)
			{
				lock(callbacks)
				{
					// A callback added after completion runs at once with the recorded outcome, so
					// late subscribers aren't missed.
					if(completed)
						callback(Id, committed);
					else
						callbacks.Add(callback);
				}
			}
		}

		public void Commit()
		{
			lock(syncRoot)
			{
				// Committing twice is allowed; committing after a release throws.
				if(completed && committed)
					return;

				if(completed && !committed)
					throw new InvalidOperationException(Messages.Strings.VC());

				if(!Complete(true))
					throw new InvalidOperationException(Messages.Strings.Vc());
			}
		}

		/// <summary>
		/// Returns false rather than throwing when the token was already committed.
		/// </summary>
		public bool TryRelease() => Complete(false);

		public void Release()
		{
			// Releasing an already released token passes quietly; releasing a committed one
			// throws.
			if(!Complete(false))
				throw new InvalidOperationException(Messages.Strings.VD());
		}

		private bool Complete(bool commit)
		{
			lock(syncRoot)
			{
				// A repeat completion succeeds only when it asks for the same outcome as the first
				// one.
				if(completed)
					return committed == commit;

				try
				{
					InvokeCallbacks(commit);
				}
				catch(Exception ex)
				{
					// A failing callback is traced and not rethrown, and the finally block still
					// marks the token completed, so the outcome can't be changed afterwards.
					Trace.TraceError(Messages.Strings.Vd() + ex);
				}
                finally
                {
                    committed = commit;
                    completed = true;
                }
            }

			return true;
		}
		private void InvokeCallbacks(bool commit)
		{
			lock(callbacks)
			{
				foreach(var callback in callbacks)
					callback(Id, commit);

				// Cleared so that no callback runs twice.
				callbacks.Clear();
			}
		}

		Task IReceiptNumberToken.ApplyAsync(CancellationToken cancellationToken)
		{
			// Commit runs on the thread pool; the cancellation token only stops it if it is
			// cancelled before the work starts.
			return Task.Run(Commit, cancellationToken);
        }
	}
}
