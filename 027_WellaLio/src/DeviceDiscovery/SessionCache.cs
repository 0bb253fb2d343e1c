using System.Collections.Generic;
using System.Linq;
using WellaLio;

namespace DeviceDiscovery;

/// <summary>
/// Holds at most <c>capacity</c> sessions: adding one more drops (and disposes) the oldest. A session added again
/// under the same transaction id replaces the earlier one.
/// </summary>
internal sealed class SessionCache : ISessionCache
{
    private readonly int capacity;
    private readonly LinkedList<QrPaymentSession> sessions = new();
    private readonly object syncRoot = new();

    /// <summary>
    /// With capacity 0, every added session is disposed as soon as it is added.
    /// </summary>
    public SessionCache(int capacity)
    {
        this.capacity = capacity;
    }

    public int Count
    {
        get
        {
            lock (syncRoot)
                return sessions.Count;
        }
    }

    public void Add(QrPaymentSession session)
    {
        lock (syncRoot)
        {
            // The replaced session is disposed, and the new one goes to the end, so it counts as
            // newest for eviction.
            var existing = sessions.FirstOrDefault(i => i.Payment.TransactionId == session.Payment.TransactionId);
            if (existing != null)
            {
                sessions.Remove(existing);
                existing.Dispose();
            }

            sessions.AddLast(session);

            // Evicts from the front, which holds the least recently added session.
            while (sessions.Count > capacity)
            {
                var oldest = sessions.First!.Value;
                sessions.RemoveFirst();
                oldest.Dispose();
            }
        }
    }

    /// <summary>
    /// Returns null when no session matches. A returned session can still be disposed by a later
    /// Add or Clear.
    /// </summary>
    public QrPaymentSession? Find(QrPaymentTransactionId transactionId)
    {
        lock (syncRoot)
            return sessions.FirstOrDefault(i => i.Payment.TransactionId == transactionId);
    }

    public void Clear()
    {
        lock (syncRoot)
        {
            foreach (var session in sessions)
                session.Dispose();

            sessions.Clear();
        }
    }
}
