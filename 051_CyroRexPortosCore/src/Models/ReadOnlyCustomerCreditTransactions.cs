/*
 * Exposes a CustomerCreditTransactions collection through read-only members. Each constructor
 * builds the instance's own inner collection, and every count, indexer, property and enumerator
 * forwards to it. Nothing in this class changes that inner collection after construction.
 * DeepClone goes through the copying constructor, which deep-clones the source's inner collection.
 */
namespace CyroRex.Portos.Core.Models
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using CyroRex.Data;
    using CyroRex.Portos.Core.Models.Primitives;

    public sealed class ReadOnlyCustomerCreditTransactions : IReadOnlyCustomerCreditTransactions,
        IDeepCloneable<ReadOnlyCustomerCreditTransactions>
    {
        /// <summary>
        /// Shared instance built once from a parameterless CustomerCreditTransactions, so every
        /// caller reading Empty gets this same object.
        /// </summary>
        public static readonly ReadOnlyCustomerCreditTransactions Empty =
            new(new CustomerCreditTransactions());

        private readonly CustomerCreditTransactions transactions;

        public ReadOnlyCustomerCreditTransactions(IReadOnlyList<CustomerCreditTransaction> transactions)
        {
            this.transactions = new CustomerCreditTransactions(transactions);
        }

        /// <summary>
        /// Throws ArgumentNullException on null, then takes a DeepClone of the source's private
        /// inner collection so the new instance gets its own clone.
        /// </summary>
        public ReadOnlyCustomerCreditTransactions(ReadOnlyCustomerCreditTransactions transactions)
        {
            if (transactions == null)
            {
                throw new ArgumentNullException(nameof(transactions));
            }

            this.transactions = transactions.transactions.DeepClone();
        }

        public ReadOnlyCustomerCreditTransactions(CustomerCreditTransactions transactions)
        {
            if (transactions == null)
            {
                throw new ArgumentNullException(nameof(transactions));
            }

            this.transactions = new CustomerCreditTransactions(transactions, true);
        }

        /// <summary>
        /// Returns the inner collection's own range result as is, not a new wrapper around it.
        /// </summary>
        public IReadOnlyCustomerCreditTransactions this[Range<int> range] => transactions[range];

        public CustomerCreditTransaction this[int index] => ((IReadOnlyList<CustomerCreditTransaction>)transactions)[index];

        public int Size => ((IReadOnlyCustomerCreditTransactions)transactions).Size;

        public bool IsFull => ((IReadOnlyCustomerCreditTransactions)transactions).IsFull;

        public CustomerCreditTransaction Oldest => ((IReadOnlyCustomerCreditTransactions)transactions).Oldest;

        public CustomerCreditTransaction Newest => ((IReadOnlyCustomerCreditTransactions)transactions).Newest;

        public int Count => ((IReadOnlyCollection<CustomerCreditTransaction>)transactions).Count;

        /// <summary>
        /// Goes through the copying constructor, so the clone holds a deep clone of this instance's
        /// inner collection.
        /// </summary>
        public ReadOnlyCustomerCreditTransactions DeepClone()
        {
            return new ReadOnlyCustomerCreditTransactions(this);
        }

        public IEnumerator<CustomerCreditTransaction> GetEnumerator()
        {
            return ((IEnumerable<CustomerCreditTransaction>)transactions).GetEnumerator();
        }

        /// <summary>
        /// The non-generic interface form returns the same typed clone, boxed as object.
        /// </summary>
        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)transactions).GetEnumerator();
        }
    }
}
