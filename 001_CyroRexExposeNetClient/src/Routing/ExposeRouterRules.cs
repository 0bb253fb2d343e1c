/*
 * Keeps the router's ordered rule list, guarding each member with a lock on the inner list. The
 * list can be wrapped read-only at construction, and modifying calls then throw
 * NotSupportedException from the wrapper. Add and Insert accept any non-null rule. TryAdd and
 * TryInsert also refuse a rule whose name is taken or that equals one already present. Name
 * lookups use the ordinal comparer from ExposeRouterRule.
 */
using CommunityToolkit.Diagnostics;
using CyroRex.Expose.Net.Client.Routing.Rules;
using System.Collections;

namespace CyroRex.Expose.Net.Client.Routing;

public class ExposeRouterRules : IExposeRouterRules
{
    internal ExposeRouterRules()
        : this(Enumerable.Empty<IExposeRouterRule>())
    { }

    /// <summary>
    /// The input is copied into a new list, so the caller's sequence is not shared with this
    /// collection.
    /// </summary>
    internal ExposeRouterRules(IEnumerable<IExposeRouterRule> rules, bool isReadOnly = false)
    {
        if (rules is null)
        {
            throw new ArgumentNullException(nameof(rules));
        }

        List<IExposeRouterRule> list = rules.ToList() ?? throw new ArgumentNullException(nameof(rules));
        Items = isReadOnly ? list.AsReadOnly() : list;
    }

    private IList<IExposeRouterRule> Items { get; }

    public bool IsReadOnly { get { lock (Items) return Items.IsReadOnly; } }
    public int Count { get { lock (Items) return Items.Count; } }

    /// <summary>
    /// A null name throws ArgumentNullException and an unknown name throws
    /// InvalidOperationException. When several rules share a name, the first one is returned.
    /// </summary>
    public IExposeRouterRule this[string name]
        => FindByName(name ?? throw new ArgumentNullException(nameof(name)))
        ?? throw new InvalidOperationException($"Rule with name '{name}' was not found.");

    public IExposeRouterRule this[int index]
    {
        get { lock (Items) return Items[index]; }
        set { lock (Items) { ValidateRule(value); Items[index] = value; } }
    }


    public bool TryAdd(IExposeRouterRule rule)
    {
        // FindByName and Contains take the same lock again, and Monitor locks are reentrant, so
        // this does not deadlock.
        lock (Items)
        {
            // A null rule throws rather than returning false. Only a name clash or a duplicate
            // gives false, and the list is then unchanged. Unnamed rules skip the name check.
            Guard.IsNotNull(rule);

            // Validate.
            ValidateRule(rule);

            // Same rule name already exists?
            if (rule.Name is not null && FindByName(rule.Name) is not null)
            {
                return false;
            }

            // Fail if item is already in list.
            if (Contains(rule))
            {
                // Contains relies on the rule's Equals. A DefaultExposeRouterRule with equal Name,
                // Filter and Rewriter therefore counts as present even when it is a different
                // instance.
                return false;
            }

            // Only now add item.
            Items.Add(rule);

            return true;
        }
    }

    public bool TryInsert(int index, IExposeRouterRule rule)
    {
        // Same checks as TryAdd. index must lie between 0 and Count, or List.Insert throws
        // ArgumentOutOfRangeException.
        lock (Items)
        {
            Guard.IsNotNull(rule);

            // Validate.
            ValidateRule(rule);

            // Same rule name already exists?
            if (rule.Name is not null && FindByName(rule.Name) is not null)
            {
                return false;
            }

            // Fail if item is already in list.
            if (Contains(rule))
            {
                return false;
            }

            // Only now add item.
            Items.Insert(index, rule);

            return true;
        }
    }


    /// <summary>
    /// Unlike TryAdd, this checks neither names nor duplicates, so the same name can appear twice.
    /// </summary>
    public void Add(IExposeRouterRule rule)
    {
        lock (Items)
        {
            Guard.IsNotNull(rule);

            // Validate.
            ValidateRule(rule);

            // Only now add item.
            Items.Add(rule);
        }
    }

    public void Insert(int index, IExposeRouterRule rule)
    {
        lock (Items)
        {
            Guard.IsNotNull(rule);

            // Validate.
            ValidateRule(rule);

            // Only now add item.
            Items.Insert(index, rule);
        }
    }


    /// <summary>
    /// Returns null when no rule matches, and an unnamed rule never matches a non-null name.
    /// </summary>
    public IExposeRouterRule? FindByName(string name)
    {
        lock (Items)
        {
            return Items.FirstOrDefault(i => ExposeRouterRule.NameEqualityComparer.Equals(i.Name, name));
        }
    }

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

    public IEnumerator<IExposeRouterRule> GetEnumerator()
    {
        lock (Items)
        {
            return Items.GetEnumerator();
        }
    }

    private void ValidateRule(IExposeRouterRule rule)
    { }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
