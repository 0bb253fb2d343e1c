/*
 * Holds a customer's credit transactions as a bounded, ordered ledger guarded by one lock object.
 * Every insertion goes through Add. Add assigns or checks the next sequence number, checks that
 * the balance carries over from the newest entry, ignores repeats and rejects conflicting entries,
 * and evicts the oldest entries once the collection holds Size items. Reads take the same lock and
 * return single items, ranges or a snapshot copy. The read-only flag set at construction blocks
 * Add, Remove and Clear. Equality compares the item lists through a shared CollectionComparer, and
 * copying deep-clones each item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using JetBrains.Annotations;
using CyroRex.Collections.Comparers;
using CyroRex.Collections.Extensions;
using CyroRex.Data;
using CyroRex.Portos.Core.Exceptions;
using CyroRex.Portos.Core.Models.Primitives;
using Range = CyroRex.Portos.Core.Models.Primitives.Range<int>;

namespace CyroRex.Portos.Core.Models
{
    public sealed class CustomerCreditTransactions : IReadOnlyCustomerCreditTransactions,
                                                     IReadOnlyList<CustomerCreditTransaction>,
                                                     ICollection<CustomerCreditTransaction>,
                                                     IDeepCloneable<CustomerCreditTransactions>,
                                                     IDeepCloneable,
                                                     IEquatable<CustomerCreditTransactions>
    {
        /// <summary>
        /// Orders integers ascending by returning 1, -1 or 0.
        /// </summary>
        private class AscendingComparer : IComparer<int>
        {
            internal static readonly AscendingComparer Instance = new AscendingComparer();

            public int Compare(int x, int y)
            {
                if (x > y)
                {
                    return 1;
                }

                if (x < y)
                {
                    return -1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Compares item lists with the Respective order option; it backs both Equals and
        /// GetHashCode, so the two stay consistent.
        /// </summary>
        private static readonly CollectionComparer<CustomerCreditTransaction> Comparer =
            new CollectionComparer<CustomerCreditTransaction>(CollectionOrderComparision.Respective);

        private readonly List<CustomerCreditTransaction> items;

        /// <summary>
        /// Capacity used when none is given; the oldest entries are dropped once this many are
        /// held.
        /// </summary>
        public const int DefaultSize = 500;

        public CustomerCreditTransactions() : this(DefaultSize) { }

        public CustomerCreditTransactions(int size) : this(size, new List<CustomerCreditTransaction>()) { }

        public CustomerCreditTransactions(IReadOnlyList<CustomerCreditTransaction> transactions) : this(DefaultSize, transactions) { }

        /// <summary>
        /// Size must be positive. Each supplied transaction is passed through Add, in the order
        /// TryOrderBySequenceNumber returns, so every sequence, balance and duplicate check applies
        /// to the initial contents as well. A new instance is never read-only, so these calls pass
        /// EnsureWritable.
        /// </summary>
        public CustomerCreditTransactions(int size, IReadOnlyList<CustomerCreditTransaction> transactions)
        {
            if (size <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(size));
            }

            if (transactions == null)
            {
                throw new ArgumentNullException(nameof(transactions));
            }

            Size = size;
            SyncRoot = new object();
            items = new List<CustomerCreditTransaction>();

            if (transactions.All(i => i.SequenceNumber == 0))
            {
                transactions.ForEach<CustomerCreditTransaction>((index, item) => { item.WithSequenceNumber(index + 1); });
            }

            foreach (var transaction in transactions.TryOrderBySequenceNumber(out var _))
            {
                Add(transaction);
            }
        }

        public CustomerCreditTransactions(CustomerCreditTransactions transactions)
            : this(transactions, default(bool?)) { }

        /// <summary>
        /// When isReadOnly is null, the source's flag is kept; AsReadOnly-style wrappers can pass a
        /// value to override it. Items are deep-cloned, so changing a copy's items through Update
        /// does not affect the source.
        /// </summary>
        internal CustomerCreditTransactions(CustomerCreditTransactions transactions, bool? isReadOnly)
        {
            if (transactions == null)
            {
                throw new ArgumentNullException(nameof(transactions));
            }

            SyncRoot = new object();
            Size = transactions.Size;
            IsReadOnly = isReadOnly ?? transactions.IsReadOnly;

            items =
                transactions.items
                            .Select(i => i.DeepClone())
                            .ToList();
        }

        /// <summary>
        /// Single lock shared by every member. Monitor locks are reentrant for the owning thread,
        /// so members such as Add can call Newest, Count or Remove while already holding it.
        /// </summary>
        public object SyncRoot { get; }

        /// <summary>
        /// The first item, which is the lowest sequence number because Add only appends the next
        /// number; null when the collection is empty.
        /// </summary>
        public CustomerCreditTransaction Oldest
        {
            get
            {
                lock (SyncRoot)
                {
                    return items.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// The last appended item; null when empty. Add uses it to derive the next sequence number
        /// and the expected balance.
        /// </summary>
        public CustomerCreditTransaction Newest
        {
            get
            {
                lock (SyncRoot)
                {
                    return items.LastOrDefault();
                }
            }
        }

        /// <summary>
        /// Returns a ReadOnlyCustomerCreditTransactions over the items selected by the range, taken
        /// while the lock is held.
        /// </summary>
        public IReadOnlyCustomerCreditTransactions this[Range range]
        {
            get
            {
                lock (SyncRoot)
                {
                    return new ReadOnlyCustomerCreditTransactions(items.GetRange(range));
                }
            }
        }

        public int Size { get; }

        public int Count
        {
            get
            {
                lock (SyncRoot)
                {
                    return items.Count;
                }
            }
        }

        public bool IsFull
        {
            get
            {
                lock (SyncRoot)
                {
                    // True exactly at capacity. Add evicts before appending, so Count does not
                    // stay above Size after Add.
                    return items.Count == Size;
                }
            }
        }

        public bool IsReadOnly { get; }

        /// <summary>
        /// Index 0 is the oldest item; an index outside the list throws the list's own out-of-range
        /// exception.
        /// </summary>
        public CustomerCreditTransaction this[int index]
        {
            get
            {
                lock (SyncRoot)
                {
                    return items[index];
                }
            }
        }

        public override int GetHashCode()
        {
            lock (SyncRoot)
            {
                return Comparer.GetHashCode(items);
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CustomerCreditTransactions);
        }

        public bool Equals(CustomerCreditTransactions other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Null-tolerant: two nulls are equal and one null is unequal. Item lists are compared by
        /// the shared Comparer, which uses the transactions' full value equality.
        /// </summary>
        public static bool Equals(CustomerCreditTransactions first, CustomerCreditTransactions second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first is null || second is null)
            {
                return false;
            }

            return Comparer.Equals(first.items, second.items);
        }

        /// <summary>
        /// Ordinal match on Id; returns the first match, or null when none is found.
        /// </summary>
        public CustomerCreditTransaction FindById([NotNull] string id)
        {
            lock (SyncRoot)
            {
                return items.FirstOrDefault(i => StringComparer.Ordinal.Equals(i.Id, id));
            }
        }

        /// <summary>
        ///     Finds matching transaction based on values specified by filter.<br />If no transaction is found,
        ///     <see langword="null" /> is returned.
        /// </summary>
        /// <param name="filter">Transaction filter by which search is performed.</param>
        /// <returns>
        ///     Transaction with matching specified parameters or <see langword="null" /> if nothing is found.
        /// </returns>
        /// <exception cref="ArgumentException">Filter is void.</exception>
        public CustomerCreditTransaction Find(CustomerCreditBalanceTransactionFilter filter)
        {
            // A void filter would have no criteria to match, so it is rejected instead of
            // returning an arbitrary item.
            if (filter.IsVoid)
            {
                throw new ArgumentException("Filter is void.", nameof(filter));
            }

            lock (SyncRoot)
            {
                return items.FirstOrDefault(filter.ByAll);
            }
        }

        /// <summary>
        /// Checks writability and null before taking the lock. Every later step runs under the
        /// lock, so Newest, the duplicate scan and the append all see one consistent state.
        /// </summary>
        public void Add([NotNull] CustomerCreditTransaction transaction)
        {
            EnsureWritable();

            if (transaction is null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            lock (SyncRoot)
            {
                var newest = Newest;

                // An empty collection counts as sequence 0, so the first expected number is 1.
                var sequenceNumber = newest?.SequenceNumber
                                  ?? 0;
                const int increment = 1;
                int incremented;

                // Stops before the next number would overflow past int.MaxValue.
                if (sequenceNumber == int.MaxValue)
                {
                    throw new InvalidOperationException("Collection is full by reaching maximum sequence number.");
                }

                // Computes the expected next number: a newest entry numbered 4 gives 5.
                incremented = sequenceNumber;
                Interlocked.Add(ref incremented, increment);

                // Adding the same instance a second time is a silent no-op.
                if (items.Any(t => ReferenceEquals(t, transaction)))
                {
                    return;
                }

                // Looks for existing entries that the filter built from the new transaction
                // matches on any criterion. More than one match is always a conflict.
                var filter = CustomerCreditBalanceTransactionFilter.From(transaction);

                var duplicates = items.Where(t => filter.ByAny(t));

                if (duplicates.Any())
                {
                    if (duplicates.Count() > 1)
                    {
                        throw new DuplicateKeyException(transaction,
                                                        "Transaction with same index already exists.");
                    }

                    var duplicate = duplicates.First();

                    // A single match counts as a harmless repeat only if it is fully equal: the
                    // default options compare sequence number and meta too. A full repeat is
                    // ignored; any difference throws DuplicateKeyException.
                    if (new CustomerCreditTransaction.EqualityComparer(
                                                                       new CustomerCreditTransaction
                                                                          .EqualityComparer
                                                                          .Options()).Equals(transaction,
                            duplicate))
                    {
                        return;
                    }

                    throw new DuplicateKeyException(transaction, "Transaction with same index already exists.");
                }

                // An unnumbered transaction is stamped in place, which changes the caller's
                // instance.
                if (transaction.SequenceNumber == 0)
                {
                    transaction.SequenceNumber = incremented;
                }

                // The first item of an empty collection is accepted with any sequence number and
                // ending balance, and it becomes the base for later checks.
                if (newest != null)
                {
                    if (transaction.SequenceNumber != incremented)
                    {
                        throw new ArgumentException(
                            $"Invalid sequence number. Expecting '{incremented}'.");
                    }

                    // The running balance must carry over. If the newest entry ends at 100, adding
                    // an amount of -30 must end at 70, or the transaction is rejected.
                    if (newest.EndingCreditBalanceAmount + transaction.Amount !=
                        transaction.EndingCreditBalanceAmount)
                    {
                        throw new ArgumentException("Invalid ending credit balance.");
                    }

                    // Evicts the oldest entries until there is room. At Size 500 with 500 items,
                    // one item is removed before the new one is appended.
                    EnsureSpace();
                }

                try
                {
                    items.Add(transaction);
                }
                catch (ArgumentException)
                {
                    throw new InvalidOperationException(
                        "Collection already contains an item with same sequence number.");
                }
            }
        }

        /// <summary>
        /// Passes the next sequence number to the factory, then adds the factory's result through
        /// Add. Both steps run under the lock, so no other thread can take that number in between.
        /// The factory runs while the lock is held.
        /// </summary>
        public CustomerCreditTransaction Add(Func<int, CustomerCreditTransaction> itemFactory)
        {
            EnsureWritable();

            if (itemFactory == null)
            {
                throw new ArgumentNullException(nameof(itemFactory));
            }

            lock (SyncRoot)
            {
                var sequenceNumber = Newest?.SequenceNumber
                                  ?? 0;

                const int increment = 1;
                int incremented;

                incremented = sequenceNumber;
                Interlocked.Add(ref incremented, increment);

                var transaction = itemFactory(incremented);
                Add(transaction);

                return transaction;
            }
        }

        public void Clear()
        {
            EnsureWritable();

            lock (SyncRoot)
            {
                items.Clear();
            }
        }

        /// <summary>
        /// Matches by value through CustomerCreditTransaction's equality, which includes sequence
        /// number and meta, and removes the first equal item.
        /// </summary>
        public bool Remove(CustomerCreditTransaction item)
        {
            EnsureWritable();

            lock (SyncRoot)
            {
                return items.Remove(item);
            }
        }

        /// <summary>
        /// Matches by value, so a separately built but equal transaction also counts as contained.
        /// </summary>
        public bool Contains(CustomerCreditTransaction item)
        {
            lock (SyncRoot)
            {
                return items.Contains(item);
            }
        }

        public void CopyTo(CustomerCreditTransaction[] array, int arrayIndex)
        {
            lock (SyncRoot)
            {
                items.CopyTo(array, arrayIndex);
            }
        }

        /// <summary>
        /// Enumerates a copy taken under the lock, so later changes to the collection do not affect
        /// an enumeration already in progress.
        /// </summary>
        public IEnumerator<CustomerCreditTransaction> GetEnumerator()
        {
            lock (SyncRoot)
            {
                return items.ToList().GetEnumerator();
            }
        }

        public ReadOnlyCustomerCreditTransactions AsReadOnly()
        {
            return new ReadOnlyCustomerCreditTransactions(this);
        }

        private void EnsureWritable()
        {
            if (IsReadOnly)
            {
                throw new InvalidOperationException("Operation could not be completed. Collection is read-only.");
            }
        }

        /// <summary>
        /// Removes the oldest items until Count drops below Size and returns how many were removed.
        /// It stops when the collection is empty.
        /// </summary>
        internal int EnsureSpace()
        {
            lock (SyncRoot)
            {
                var removed = 0;

                while (Count > 0 && Count >= Size)
                {
                    if (Remove(Oldest))
                    {
                        removed++;
                    }
                }

                return removed;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public CustomerCreditTransactions DeepClone()
        {
            return new CustomerCreditTransactions(this);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        /// <summary>
        /// Explicit ICollection.Add that forwards to the checked Add, so interface callers get the
        /// same validation.
        /// </summary>
        void ICollection<CustomerCreditTransaction>.Add(CustomerCreditTransaction transaction)
        {
            Add(transaction);
        }
    }
}
