/*
 * Holds an ordered list of routing rules behind a lock taken on the list instance itself. Lookup
 * by name uses the ordinal comparer from ExposeRouterRule, so matching is case-sensitive and
 * exact. TryAdd and TryInsert refuse a rule whose name is already present or that equals an
 * existing rule; Add, Insert and the index setter skip both checks, so duplicates can still enter
 * through them. Enumeration hands out a copy of the list taken under the lock, so callers can loop
 * while others change the collection.
 */
using CommunityToolkit.Diagnostics;
using CyroRex.Expose.Net.Routing.Rules;

namespace CyroRex.Expose.Net.Routing;

public class ExposeRouterRules : IExposeRouterRules
{
    /// <summary>
    /// An empty, writable collection.
    /// </summary>
    internal ExposeRouterRules() : this(Enumerable.Empty<IExposeRouterRule>())
    {
    }

    /// <summary>
    /// The input is copied with ToList, so later changes to the caller's sequence have no effect
    /// here.
    /// </summary>
    internal ExposeRouterRules(IEnumerable<IExposeRouterRule> rules, bool isReadOnly = false)
    {
        if (rules is null)
        {
            throw new ArgumentNullException(nameof(rules));
        }

        var itemList = rules.ToList() ??
                       throw new ArgumentNullException(nameof(rules));

        // With isReadOnly, the list is wrapped by AsReadOnly, and any add, insert, set, remove or
        // clear throws NotSupportedException.
        Items = isReadOnly ?
            itemList.AsReadOnly() :
            itemList;
    }

    /// <summary>
    /// Also serves as the lock object; methods that call FindByName or Contains while holding it
    /// re-enter the same Monitor, which is allowed.
    /// </summary>
    private IList<IExposeRouterRule> Items
    {
        get;
    }

    public bool IsReadOnly
    {
        get
        {
            lock (Items)
            {
                return Items.IsReadOnly;
            }
        }
    }

    public int Count
    {
        get
        {
            lock (Items)
            {
                return Items.Count;
            }
        }
    }

    /// <summary>
    /// Returns the first rule in list order whose name matches ordinally.
    /// </summary>
    public IExposeRouterRule this[string name]
    {
        get
        {
            var item = FindByName(name ?? throw new ArgumentNullException(nameof(name)));

            // A missing name throws rather than returning null; use FindByName when absence is
            // expected.
            return item ??
                   throw new InvalidOperationException($"Rule with name '{name}' was not found.");
        }
    }

    public IExposeRouterRule this[int index]
    {
        get
        {
            lock (Items)
            {
                return Items[index];
            }
        }

        // An out-of-range index throws ArgumentOutOfRangeException, and a read-only list throws
        // NotSupportedException.
        set
        {
            lock (Items)
            {
                ValidateRule(value);

                Items[index] = value;
            }
        }
    }

    /// <summary>
    /// The name check and the equality check run under the same lock as the add, so no other thread
    /// can insert a clash in between. Returns false instead of throwing on a duplicate.
    /// </summary>
    public bool TryAdd(IExposeRouterRule rule)
    {
        lock (Items)
        {
            Guard.IsNotNull(rule);

            ValidateRule(rule);

            // Rules with a null name skip the name check, so any number of unnamed rules can
            // coexist if they are not equal.
            if (rule.Name is not null)
            {
                var itemWithSameName = FindByName(rule.Name);
                if (itemWithSameName is not null)
                {
                    return false;
                }
            }

            // Uses the rules' own Equals; for DefaultExposeRouterRule that is value equality on
            // name, filter and rewriter.
            if (Contains(rule))
            {
                return false;
            }

            Items.Add(rule);

            return true;
        }
    }

    public bool TryInsert(int index, IExposeRouterRule rule)
    {
        lock (Items)
        {
            Guard.IsNotNull(rule);

            ValidateRule(rule);

            if (rule.Name is not null)
            {
                var itemWithSameName = FindByName(rule.Name);
                if (itemWithSameName is not null)
                {
                    return false;
                }
            }

            if (Contains(rule))
            {
                return false;
            }

            Items.Insert(index, rule);

            return true;
        }
    }

    /// <summary>
    /// Appends without any duplicate check, unlike TryAdd.
    /// </summary>
    public void Add(IExposeRouterRule rule)
    {
        lock (Items)
        {
            Guard.IsNotNull(rule);

            ValidateRule(rule);

            Items.Add(rule);
        }
    }

    public void Insert(int index, IExposeRouterRule rule)
    {
        lock (Items)
        {
            Guard.IsNotNull(rule);

            ValidateRule(rule);

            Items.Insert(index, rule);
        }
    }

    /// <summary>
    /// Ordinal comparison: "Api" and "api" are different names. Returns null when nothing matches.
    /// </summary>
    public IExposeRouterRule? FindByName(string name)
    {
        lock (Items)
        {
            return Items.FirstOrDefault(i => ExposeRouterRule.NameEqualityComparer.Equals(i.Name, name));
        }
    }

    /// <summary>
    /// Uses the rule's Equals override, so an equal but distinct instance also counts as contained.
    /// </summary>
    public bool Contains(IExposeRouterRule item)
    {
        lock (Items)
        {
            return Items.Contains(item);
        }
    }

    public void CopyTo(IExposeRouterRule[] array, int arrayIndex)
    {
        lock (Items)
        {
            Items.CopyTo(array, arrayIndex);
        }
    }

    public bool Remove(IExposeRouterRule item)
    {
        lock (Items)
        {
            return Items.Remove(item);
        }
    }

    public int IndexOf(IExposeRouterRule item)
    {
        lock (Items)
        {
            return Items.IndexOf(item);
        }
    }

    public void RemoveAt(int index)
    {
        lock (Items)
        {
            Items.RemoveAt(index);
        }
    }

    public void Clear()
    {
        lock (Items)
        {
            Items.Clear();
        }
    }

    /// <summary>
    /// The snapshot means items added or removed after this call do not show up in an enumeration
    /// already running.
    /// </summary>
    public IEnumerator<IExposeRouterRule> GetEnumerator()
    {
        lock (Items)
        {
            //NOTE: Allow usage of 'foreach' simultaneously/concurrently with calls to 'Add/Insert/Remove/...'
            return Items.ToList().GetEnumerator();
        }
    }

    private void ValidateRule(IExposeRouterRule rule)
    {
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
