/*
 * Represents one reserved receipt id that ends exactly once: it is either applied, which advances
 * the repository past the id, or released unused, which leaves the repository alone. Registered
 * handlers are told which outcome happened, and a handler added after the end is invoked at once
 * with the recorded outcome. Every path that takes both locks takes releaseLock first and then
 * handlers, and the released and used flags do not change after the first outcome.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;

namespace WellaLio.Infrastructure
{
    internal sealed class ReceiptNumberToken : IReceiptNumberToken
    {
        private readonly IReceiptNumberRepository repository;
        private readonly IList<Action<Boolean>> handlers;
        private readonly Object releaseLock;
        private Boolean released;
        private Boolean used;

        public ReceiptNumberToken(ReceiptId receiptId, IReceiptNumberRepository repository)
        {
            this.Id = receiptId ?? throw new ArgumentNullException(nameof(receiptId));
            this.repository = repository ?? throw new ArgumentNullException(nameof(repository));
            this.releaseLock = new Object();
            this.handlers = new List<Action<Boolean>>();
        }

        Task IReceiptNumberToken.ApplyAsync(CancellationToken cancellationToken)
        {
            return Task.Run(() => Apply());
        }

        public ReceiptId Id { get; }

        public void Register(Action<Boolean> handler)
        {
            if (handler is null)
                throw new ArgumentNullException(nameof(handler));

            lock (releaseLock)
            {
                lock (handlers)
                {
                    if (released)
                    {
                        handler(used);
                        return;
                    }

                    handlers.Add(handler);
                }
            }
        }

        public void Apply()
        {
            lock (releaseLock)
            {
                // A repeat Apply does nothing, while Apply after an unused release throws.
                if (released && used)
                {
                    return;
                }
                if (released && !used)
                {
                    throw new InvalidOperationException("Receipt number was already released.");

                }
                // The repository is advanced before the token is marked used, all under
                // releaseLock, so a concurrent Release cannot end the token in between.
                var next = this.Id.Next();
                repository.SetNextReceiptIdIfNewer(next);
                // Monitor locks are reentrant, so the nested releaseLock in TryReleaseNumber does
                // not deadlock.
                if (!TryReleaseNumber(used: true))
                {
                    throw new InvalidOperationException("Receipt number was not applied.");
                }
            }
        }

        /// <summary>
        /// Returns true if the token is now released unused, including when it already was, and
        /// false if it was applied.
        /// </summary>
        public Boolean TryRelease()
        {
            return TryReleaseNumber(used: false);
        }

        public void Release()
        {
            if (!TryReleaseNumber(used: false))
            {
                throw new InvalidOperationException("Receipt number was already applied.");
            }
        }

        private Boolean TryReleaseNumber(Boolean used)
        {
            lock (releaseLock)
            {
                // After the first outcome, a repeat call succeeds only if it asks for the same
                // outcome.
                if (released)
                {
                    return this.used == used;
                }

                try
                {
                    RaiseAndUnregisterAll(used);
                }
                catch (Exception ex)
                {
                    // A throwing handler is traced rather than rethrown, and the finally block
                    // still records the outcome.
                    Trace.TraceError("Invocation of handlers failed. " + ex.ToString());
                }
                finally
                {
                    this.used = used;
                    released = true;
                }
            }

            return true;
        }

        private void RaiseAndUnregisterAll(Boolean used)
        {
            lock (handlers)
            {
                foreach (var handler in handlers)
                {
                    handler(used);
                }
                handlers.Clear();
            }
        }
    }
}
