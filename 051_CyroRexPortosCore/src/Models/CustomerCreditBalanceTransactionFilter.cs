using CyroRex.Configuration;
using System;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Filter customer credit balance transactions.
    /// </summary>
    public sealed class CustomerCreditBalanceTransactionFilter
    {
        /// <summary>
        /// Initializes a new instance of <see cref="CustomerCreditBalanceTransactionFilter"/> class.
        /// </summary>
        public CustomerCreditBalanceTransactionFilter()
        { }

        /// <summary>
        /// Gets the identifier setting to use in filter evaluation.
        /// </summary>
        /// <value>Identifier setting.</value>
        public Setting<string> Id { get; private set; }

        /// <summary>
        /// Gets the external identifier setting to use in filter evaluation.
        /// </summary>
        /// <value>External identifier setting.</value>
        public Setting<string> ExternalId { get; private set; }

        /// <summary>
        /// Gets the sequence number setting to use in filter evaluation.
        /// </summary>
        /// <value>Sequence number setting.</value>
        public Setting<int> SequenceNumber { get; private set; }

        /// <summary>
        /// Gets the flag indicating whether no setting of the filter is set.
        /// </summary>
        public bool IsVoid => !Id.IsSet && !ExternalId.IsSet && !SequenceNumber.IsSet;

        /// <summary>
        /// Sets Identifier setting to be used in filter evaluation.
        /// </summary>
        /// <param name="id">Identifier setting value.</param>
        /// <returns>
        /// Reference to itself.
        /// </returns>
        public CustomerCreditBalanceTransactionFilter WithId(string id)
        {
            // Relies on an implicit conversion from the raw value to a setting; the same applies
            // to the other With methods.
            Id = id;
            // Returns the same instance so calls can be chained; repeated calls overwrite the
            // earlier value.
            return this;
        }

        /// <summary>
        /// Sets External Identifier setting to be used in filter evaluation.
        /// </summary>
        /// <param name="externalId">External Identifier setting value.</param>
        /// <returns>
        /// Reference to itself.
        /// </returns>
        public CustomerCreditBalanceTransactionFilter WithExternalId(string externalId)
        {
            ExternalId = externalId;
            return this;
        }

        /// <summary>
        /// Sets Sequence Number setting to be used in filter evaluation.
        /// </summary>
        /// <param name="sequenceNumber">Sequence Number setting value.</param>
        /// <returns>
        /// Reference to itself.
        /// </returns>
        public CustomerCreditBalanceTransactionFilter WithSequenceNumber(int sequenceNumber)
        {
            SequenceNumber = sequenceNumber;
            return this;
        }

        /// <summary>
        /// Determines whether there is at least one match with the given transaction.
        /// </summary>
        /// <param name="transaction">Transaction instance to test the match against.</param>
        public bool ByAny(CustomerCreditTransaction transaction) => this.Matches(transaction, MatchMode.Any);

        /// <summary>
        /// Determines whether there is a match on all fields with the given transaction.
        /// </summary>
        /// <param name="transaction">Transaction instance to test the match against.</param>
        public bool ByAll(CustomerCreditTransaction transaction) => this.Matches(transaction, MatchMode.All);

        /// <summary>
        /// Creates a new instance from transaction data.
        /// </summary>
        /// <param name="transaction">Transaction instance.</param>
        /// <returns>New instance of <see cref="CustomerCreditBalanceTransactionFilter"/> class.</returns>
        public static CustomerCreditBalanceTransactionFilter From(CustomerCreditTransaction transaction)
        {
            if (transaction is null) throw new ArgumentNullException(nameof(transaction));

            var result = new CustomerCreditBalanceTransactionFilter();

            // Null identifiers are left unset rather than set to null, so they are skipped during
            // matching instead of requiring a null value.
            if (transaction.Id != null) result.WithId(transaction.Id);
            if (transaction.ExternalId != null) result.WithExternalId(transaction.ExternalId);
            // The sequence number is always set here, even when it is zero, so ByAll also requires
            // an equal sequence number.
            result.WithSequenceNumber(transaction.SequenceNumber);

            return result;
        }

        /// <summary>
        /// Creates a new instance from customer creditable transaction data.
        /// </summary>
        /// <param name="transaction">Customer creditable transaction instance.</param>
        /// <returns>New instance of <see cref="CustomerCreditBalanceTransactionFilter"/> class.</returns>
        public static CustomerCreditBalanceTransactionFilter From(CreateCustomerCreditTransaction transaction)
        {
            if (transaction == null) throw new ArgumentNullException(nameof(transaction));

            var result = new CustomerCreditBalanceTransactionFilter();

            // Assigns the property directly instead of calling WithId; both store the identifier
            // the same way.
            if (transaction.Id != null) result.Id = transaction.Id;
            if (transaction.ExternalId != null) result.WithExternalId(transaction.ExternalId);
            // A requested transaction may have no sequence number yet; in that case the criterion
            // stays unset and does not narrow the match.
            if (transaction.SequenceNumber.HasValue) result.WithSequenceNumber(transaction.SequenceNumber.Value);

            return result;
        }

        /// <summary>
        /// Evaluates the set criteria in order Id, ExternalId, SequenceNumber; criteria that are
        /// not set are skipped. When none is set, the result is the starting value: true for All,
        /// false for Any.
        /// </summary>
        private bool Matches(CustomerCreditTransaction transaction, MatchMode mode)
        {
            bool useAll = mode == MatchMode.All;
            bool currentMatch = useAll;

            // A check runs only while the result still equals the mode's starting value, so All
            // stops at the first mismatch and Any stops at the first match. For example, in Any
            // mode a matching Id leaves the other two unchecked.
            if (!(currentMatch ^ useAll) && Id.IsSet) currentMatch = transaction.Id == Id.Value;
            // External identifiers are compared with the transaction type's own comparer rather
            // than plain string equality, so matching here follows that comparer's rules.
            if (!(currentMatch ^ useAll) && ExternalId.IsSet) currentMatch = CustomerCreditTransaction.Comparers.ExternalId.Equals(ExternalId.Value, transaction.ExternalId);
            if (!(currentMatch ^ useAll) && SequenceNumber.IsSet) currentMatch = transaction.SequenceNumber == SequenceNumber.Value;

            return currentMatch;
        }

        private enum MatchMode
        {
            Any = 0,
            All = 1
        }
    }
}
