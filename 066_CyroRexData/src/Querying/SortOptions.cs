using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections;
using CyroRex.Collections.Comparers;
using CyroRex.Collections.Extensions;
using CyroRex.Data.Internals;
using CyroRex.Data.Querying.Internals;
using Messages = CyroRex.Data.Resources.Messages;

namespace CyroRex.Data.Querying
{
    /// <summary>
    /// Represents an immutable and comparable collection of <see cref="SortOption"/> instances.
    /// </summary>
    public class SortOptions :
        ISortOptions,
        IEquatable<SortOptions>
    {
        /// <summary>
        /// Also serves as the lock object for every read and write, so all access to the list is
        /// serialized.
        /// </summary>
        private readonly List<ISortOption> items;

        /// <summary>
        /// Duplicate detection in Add uses this comparer rather than reference equality.
        /// </summary>
        private readonly SortOptionEqualityComparer itemComparer = new SortOptionEqualityComparer();
        /// <summary>
        /// Order matters for equality: the same options in a different order are a different sort.
        /// </summary>
        private readonly CollectionComparer<ISortOption> itemsComparer =
            new CollectionComparer<ISortOption>(CollectionOrderComparision.Respective);

        /// <summary>
        /// Initializes a new instance of the <see cref="SortOptions" /> class.
        /// </summary>
        /// <param name="modelType">Model type to sort.</param>
        public SortOptions(Type modelType) : this(modelType, new SortOption[0])
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SortOptions" /> class.
        /// </summary>
        /// <param name="modelType">Model type to sort.</param>
        /// <param name="items">Collection of sort options.</param>
        public SortOptions(Type modelType, IList<ISortOption> items)
        {
            // The items argument is checked before modelType, so when both are null the exception
            // names items.
            if (items == null) throw new ArgumentNullException(nameof(items));

            ModelType = modelType ?? throw new ArgumentNullException(nameof(modelType));

            this.items = new List<ISortOption>();

            // Goes through Add so each item gets the model type check and duplicates are silently
            // dropped.
            foreach (var x in items) Add(x);
        }

        /// <summary>
        /// Gets sort model type.
        /// </summary>
        public Type ModelType { get; }

        /// <summary>
        /// Get collection of sort options.
        /// </summary>
        public IReadOnlyList<ISortOption> Items
        {
            // AsReadOnly is a live wrapper over the list, not a snapshot, so later Add or Remove
            // calls show through it.
            get { lock (items) { return items.AsReadOnly(); } }
        }

        /// <summary>
        /// Gets the item with the specified member name.
        /// </summary>
        /// <param name="memberName">Member name.</param>
        /// <returns>The item with the specified key.</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">Member is not found.</exception>
        public ISortOption this[string memberName]
        {
            get
            {
                var item = FindByMemberName(memberName);
                if (item == null) throw new KeyNotFoundException($"Sort option not found for member name '{memberName}'.");
                return item;
            }
        }

        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="sortOption">The sort option to add.</param>
        /// <returns>true if added; otherwise, false.</returns>
        public bool Add(ISortOption sortOption)
        {
            if (sortOption == null) throw new ArgumentNullException(nameof(sortOption));

            // Items for a derived model are accepted; items for a base or unrelated model throw.
            if (!ModelType.IsAssignableFrom(sortOption.ModelType))
                throw new ArgumentException(Messages.ModelTypeMismatch, nameof(sortOption));

            // Contains takes the same lock again; C# monitors are re-entrant, so nesting does not
            // deadlock.
            lock (items)
            {
                // The duplicate check and the insert share one lock, so two threads cannot both
                // add an equal option.
                var doAdd = !Contains(sortOption);

                if (doAdd)
                {
                    items.Add(sortOption);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="sortOption">The sort option to remove.</param>
        /// <returns>true if removed; otherwise, false.</returns>
        public bool Remove(ISortOption sortOption) { lock (items) { return items.Remove(sortOption); } }

        /// <summary>
        /// Determines if the collection contains a sort option with the specified member nmae.
        /// </summary>
        /// <param name="memberName">The member name.</param>
        /// <returns>true if match is found; otherwise, false.</returns>
        public bool Contains(string memberName) => FindByMemberName(memberName) != null;

        /// <summary>
        /// Determines if this sort options instance contains another specific sort option.
        /// </summary>
        /// <param name="sortOption">The sort option to locate in the collection.</param>
        /// <returns>true if match is found; otherwise, false.</returns>
        public bool Contains(ISortOption sortOption) { lock (items) { return items.Contains(sortOption, itemComparer); } }

        /// <summary>
        /// Finds a sort option with the specified member name.
        /// </summary>
        /// <param name="memberName">The member name.</param>
        /// <returns>Item with the specific member name or null if not found.</returns>
        public ISortOption Find(string memberName) => FindByMemberName(memberName);

        /// <summary>
        /// Adds or updates a sort option with the specified member name.
        /// </summary>
        /// <typeparam name="TModel">Model type to sort.</typeparam>
        /// <param name="memberName">Member name.</param>
        /// <param name="order">Sort order</param>
        /// <returns><see cref="SortOptions"/> instance to enable fluent programming style.</returns>
        public SortOptions Sort<TModel>(string memberName, SortOrder order)
        {
            SortImpl<TModel>(memberName, order);
            return this;
        }

        /// <summary>
        /// Removes the sort option with the specified member name.
        /// </summary>
        /// <param name="memberName">Member name.</param>
        /// <returns><see cref="SortOptions"/> instance to enable fluent programming style.</returns>
        public SortOptions Reset(string memberName)
        {
            ResetImpl(memberName);
            return this;
        }

        /// <summary>
        /// Resets the collection.
        /// </summary>
        /// <returns><see cref="SortOptions"/> instance to enable fluent programming style.</returns>
        public SortOptions Reset()
        {
            ResetImpl();
            return this;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        IEnumerator<ISortOption> IEnumerable<ISortOption>.GetEnumerator() => Items.GetEnumerator();

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> object that can be used to iterate through the collection.</returns>
        public IEnumerator GetEnumerator() => Items.GetEnumerator();

        #region ISortOptions implementation
        /// <summary>
        /// Explicit interface members route to the same private implementations; the interface
        /// versions return void instead of this.
        /// </summary>
        void ISortOptions.Sort<TModel>(string memberName, SortOrder order) { SortImpl<TModel>(memberName, order); }

        void ISortOptions.Reset(string memberName) { ResetImpl(memberName); }

        void ISortOptions.Reset() { ResetImpl(); }
        #endregion

        #region IEquatable members

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns><c>true</c> if the specified Object is equal to the current Object; otherwise, false.</returns>
        public override bool Equals(object obj) => obj is SortOptions ? Equals(obj as SortOptions) : Equals(obj as ISortOptions);

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns><c>true</c> if the current object is equal to the other parameter; otherwise, false.</returns>
        public bool Equals(ISortOptions other)
        {
            if (ReferenceEquals(this, other)) return true;

            // Items is compared in order by itemsComparer, matching the rule that order is
            // significant.
            return other != null &&
                ModelType == other.ModelType &&
                itemsComparer.Equals(Items, other.Items);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns><c>true</c> if the current object is equal to the other parameter; otherwise, false.</returns>
        public bool Equals(SortOptions other) => Equals((ISortOptions)other);

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            // Snapshot through the enumerator, so the hash uses one consistent copy of the items.
            var items = this.ToArray();

            unchecked
            {
                var hash = (int)2166136261;
                for (int i = 0; i < items.Length; i++)
                    hash = (hash * 16777619) ^ items[i]?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ ModelType.GetHashCode();
                return hash;
            }
        }
        #endregion

        /// <summary>
        /// Removing before adding moves an existing member to the end of the list, so re-sorting by
        /// a member lowers its priority.
        /// </summary>
        private void SortImpl<TModel>(string memberName, SortOrder order)
        {
            lock (items)
            {
                var item = FindByMemberName(memberName);
                if (item != null) Remove(item);
                // The new option records TModel, which Add requires to be assignable to ModelType.
                item = new SortOption(typeof(TModel), memberName, order);
                Add(item);
            }
        }

        private void ResetImpl(string memberName)
        {
            // Removes every option with that name; unknown names are a no-op.
            lock (items) { items.RemoveAll(i => i.MemberName == memberName); }
        }

        private void ResetImpl()
        {
            lock (items) { items.Clear(); }
        }

        private ISortOption FindByMemberName(string memberName)
        {
            // Matches by ordinal string equality on MemberName; only the first match is returned.
            lock (items) { return items.FirstOrDefault(i => i.MemberName == memberName); }
        }
    }

    /// <summary>
    /// Represents an immutable and comparable collection of <see cref="SortOption"/> instances.
    /// </summary>
    public class SortOptions<TModel> : SortOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SortOptions" /> class.
        /// </summary>
        public SortOptions() : base(typeof(TModel))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SortOptions" /> class.
        /// </summary>
        /// <param name="items">Enumerable instance of sort option items.</param>
        public SortOptions(IList<ISortOption> items) : base(typeof(TModel), items)
        { }
    }
}
