/*
 * Keeps the include options for one model type, with every access to the inner list done under a
 * lock on it. Add rejects options of an unrelated model type and skips ones the item comparer
 * already finds; Include and Exclude work by member name through the first option with that name.
 * The public Include, Exclude and ExcludeAll return this for chaining, while the explicit
 * IIncludeOptions versions route to the same private implementations.
 */
namespace CyroRex.Data.Querying;

using System.Collections;
using System.Linq;

using CyroRex.Collections.Comparers;

using CyroRex.Data.Internals;

public class IncludeOptions : IIncludeOptions, IEquatable<IncludeOptions>
{
    /// <summary>
    /// The lock on this list is reentrant, so the private helpers that already hold it can still
    /// call Add, Remove and FindByMemberName.
    /// </summary>
    private readonly List<IIncludeOption> items;
    private readonly IncludeOptionEqualityComparer itemComparer;
    /// <summary>
    /// Set up in the constructor to compare item lists without regard to order; used only by
    /// Equals.
    /// </summary>
    private readonly CollectionComparer<IIncludeOption> itemsComparer;


    public IncludeOptions(Type modelType)
        : this(modelType, Array.Empty<IIncludeOption>())
    {

    }


    /// <summary>
    /// Items go through Add one at a time, so duplicates in the input are dropped and an option
    /// with a mismatched model type throws, just as with Add.
    /// </summary>
    public IncludeOptions(Type modelType, IEnumerable<IIncludeOption> items)
    {
        if (items == null) throw new ArgumentNullException(nameof(items));

        this.ModelType = modelType ?? throw new ArgumentNullException(nameof(modelType));
        this.items = new();
        this.itemComparer = new();
        this.itemsComparer = new(CollectionOrderComparision.Irrespective);

        foreach (var opt in items)
            Add(opt);
    }


    public Type ModelType { get; }


    public IReadOnlyList<IIncludeOption> Items
    {
        // Returns a read-only wrapper of the list, taken under the lock.
        get { lock (items) return items.AsReadOnly(); }
    }


    public IIncludeOption this[string memberName]
    {
        get
        {
            var opt = FindByMemberName(memberName);
            if (opt == null)
                throw new KeyNotFoundException($"Include option not found for member name '{memberName}'.");
            return opt;
        }
    }


    public bool Add(IIncludeOption includeOption)
    {
        if (includeOption == null) throw new ArgumentNullException(nameof(includeOption));

        // The option's type must be the collection's type or derive from it: a collection for a
        // base type accepts an option for a derived type, but not the reverse.
        if (!ModelType.IsAssignableFrom(includeOption.ModelType))
            throw new ArgumentException(Resources.Messages.ModelTypeMismatch, nameof(includeOption));

        lock (items)
        {
            // The check and the insert run under one lock, so two threads adding the same option
            // cannot both insert it; false means it was already present.
            var doAdd = !Contains(includeOption);
            if (doAdd)
            {
                items.Add(includeOption);
                return true;
            }
            return false;
        }
    }


    public bool Remove(IIncludeOption includeOption)
    {
        lock (items)
        {
            // Uses the list's default equality, not the item comparer that Contains uses.
            return items.Remove(includeOption);
        }
    }


    public bool Contains(string memberName) => FindByMemberName(memberName) != null;


    public bool Contains(IIncludeOption includeOption)
    {
        lock (items)
        {
            return this.items.Contains(includeOption, this.itemComparer);
        }
    }


    public IIncludeOption Find(string memberName) => FindByMemberName(memberName);


    public IncludeOptions Include<TModel>(string memberName)
    {
        IncludeImpl<TModel>(memberName);
        return this;
    }


    public IncludeOptions Exclude(string memberName)
    {
        ExcludeImpl(memberName);
        return this;
    }


    public IncludeOptions ExcludeAll()
    {
        ExcludeAllImpl();
        return this;
    }


    public IEnumerator<IIncludeOption> GetEnumerator()
    {
        return Items.GetEnumerator();
    }


    //IEquatable<IIncludeOptions> implementation:

    public override bool Equals(object? obj) => ( obj is IncludeOptions opt ) ? Equals(opt) : base.Equals(obj as IIncludeOptions);


    public bool Equals(IIncludeOptions? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        return ( other != null
            && this.ModelType == other.ModelType
            && this.itemsComparer.Equals(this.Items, other.Items) );
    }


    public bool Equals(IncludeOptions? other) => Equals((IIncludeOptions?)other);


    public override int GetHashCode()
    {
        var items = this.ToArray();

        int hash = unchecked((int)2166136261);

        for (int i = 0; i < items.Length; i++)
        {
            hash = (hash * 16777619) ^ (items[i]?.GetHashCode() ?? 0);
        }
        hash = (hash * 16777619) ^ ( ModelType.GetHashCode() );

        return hash;
    }


    //Private implementation

    private void IncludeImpl<TModel>(string memberName)
    {
        lock (items)
        {
            var opt = FindByMemberName(memberName);

            // Only the member name is checked, so an existing option with that name blocks the add
            // even if its model type differs from TModel; the IncludeOption constructor throws if
            // TModel has no such member.
            if (opt == null)
            {
                var newOpt = new IncludeOption(typeof(TModel), memberName);
                Add(newOpt);
            }
        }
    }



    private void ExcludeImpl(string memberName)
    {
        lock (items)
        {
            // Removes only the first option with this name.
            var opt = FindByMemberName(memberName);
            if (opt != null)
            {
                Remove(opt);
            }
        }
    }


    private void ExcludeAllImpl()
    {
        lock (items)
        {
            items.Clear();
        }
    }


    private IIncludeOption? FindByMemberName(string memberName)
    {
        lock (items)
        {
            // Ordinal, case-sensitive match; null when nothing matches.
            return items.FirstOrDefault(i => i.MemberName == memberName);
        }
    }


    // IEnumerable implementation:

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();


    // IIncludeOptions implementation:

    void IIncludeOptions.Include<TModel>(string memberName) => this.IncludeImpl<TModel>(memberName);


    void IIncludeOptions.Exclude(string memberName) => ExcludeImpl(memberName);


    void IIncludeOptions.ExcludeAll() => ExcludeAllImpl();
}
