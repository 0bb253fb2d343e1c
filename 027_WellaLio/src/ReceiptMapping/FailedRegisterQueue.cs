/*
 * Keeps at most one failed registration context per cash register code and guards every read and
 * write with a lock on the inner collection. Add drops any earlier context for the same code
 * before appending, so TryFind and Contains see the latest failure. Entries leave by origin UUID
 * or Clear, and enumeration walks a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WellaLio;
using WellaLio.Core.Data;

namespace ReceiptMapping;


internal sealed class FailedRegisterQueue
    : IEnumerable<FailedRegisterResultContext>
{
    /// <summary>
    /// Also serves as the lock object for every member.
    /// </summary>
    private readonly ICollection<FailedRegisterResultContext> _items;

    public FailedRegisterQueue()
    {
        _items = new Collection<FailedRegisterResultContext>();
    }

    public void Add(FailedRegisterResultContext context)
    {
        if (context == null)
        {
            throw new ArgumentNullException(nameof(context));
        }

        lock (_items)
        {
            // The helper locks again, which works because Monitor locks are reentrant. Add is the
            // only insert, so removing one match keeps one entry per code.
            RemoveContextsWithCashRegisterCode(context.Request.CashRegisterCode);
            _items.Add(context);
        }
    }

    public bool Contains(ORPCode cashRegisterCode)
    {
        lock (_items)
        {
            return _items.FirstOrDefault(x => x.Request.CashRegisterCode == cashRegisterCode) != null;
        }
    }

    public bool TryFind(ORPCode cashRegisterCode, out FailedRegisterResultContext context)
    {
        lock (_items)
        {
            context = _items.FirstOrDefault(x => x.Request.CashRegisterCode == cashRegisterCode);
            return context != null;
        }
    }

    private bool RemoveContextsWithCashRegisterCode(ORPCode cashRegisterCode)
    {
        lock (_items)
        {
            var contextToRemove = _items.FirstOrDefault(x => x.Request.CashRegisterCode == cashRegisterCode);
            if (contextToRemove != null)
            {
                return _items.Remove(contextToRemove);
            }

            return false;
        }
    }

    public bool RemoveByOriginUuid(Guid originUUID)
    {
        lock (_items)
        {
            // Removes only the first context with this UUID and returns false when none matches.
            var contextToRemove = _items.FirstOrDefault(x => x.Request.OriginUUID == originUUID);
            if (contextToRemove != null)
            {
                return _items.Remove(contextToRemove);
            }

            return false;
        }
    }

    public void Clear()
    {
        lock (_items)
        {
            _items.Clear();
        }
    }

    public IEnumerator<FailedRegisterResultContext> GetEnumerator()
    {
        lock (_items)
        {
            // Copies under the lock, so later Add or Remove calls cannot change a caller's loop.
            return _items.ToList().GetEnumerator();
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
