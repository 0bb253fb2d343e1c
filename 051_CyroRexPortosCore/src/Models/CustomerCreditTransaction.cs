/*
 * Represents one entry of a customer's credit ledger: a signed amount, its deposit or withdrawal
 * type, the balance after it, a creation time, a note and meta, plus a position given by a
 * sequence number. The validating constructor checks the sign of the amount against the type and
 * checks that both prices share a currency. The copy constructor and DeepClone copy the values
 * without checking them again. Value equality comes from the nested EqualityComparer: its Default
 * instance backs Equals, GetHashCode and the == and != operators, and another instance skips
 * sequence number and meta. The sequence number has an internal setter so the owning collection
 * can assign it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using JetBrains.Annotations;
using CyroRex.Configuration;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
    public class CustomerCreditTransaction : IEquatable<CustomerCreditTransaction>,
                                             IDeepCloneable<CustomerCreditTransaction>,
                                             IDeepCloneable,
                                             IMayHaveSequenceNumber
    {
        /// <summary>
        /// Copies every value from an existing transaction without re-running the validation of the
        /// main constructor. Meta is copied through Clone, so replacing or editing the source's
        /// meta afterwards does not reach the copy through this reference.
        /// </summary>
        public CustomerCreditTransaction([NotNull] CustomerCreditTransaction transaction)
        {
            if (transaction is null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            Id = transaction.Id;
            ExternalId = transaction.ExternalId;
            SequenceNumber = transaction.SequenceNumber;
            Amount = transaction.Amount;
            Type = transaction.Type;
            EndingCreditBalanceAmount = transaction.EndingCreditBalanceAmount;
            CreationTime = transaction.CreationTime;
            Note = transaction.Note;
            Meta = transaction.Meta?.Clone();
        }

        /// <summary>
        /// Validates before assigning. The id must not be null or white-space, and the sequence
        /// number must not be negative. A Deposit may not have a negative amount and a Withdrawal
        /// may not have a positive one, so a zero amount passes for both: a Withdrawal of -10 is
        /// accepted, but one of 10 throws.
        /// </summary>
        public CustomerCreditTransaction([NotNull] string id, [MaxLength(64)] string externalId,
                                         int sequenceNumber, Price amount, CustomerCreditTransactionType type,
                                         Price endingCreditAmount, DateTime creationTime, string note = null,
                                         Meta meta = null)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentException("Value can not be null or white-space.", nameof(id));
            }

            if (sequenceNumber < 0)
            {
                throw new ArgumentNullException(nameof(sequenceNumber));
            }

            ExternalId = externalId;

            if (type == CustomerCreditTransactionType.Deposit && amount.Amount < decimal.Zero)
            {
                throw new ArgumentNullException(nameof(amount));
            }

            if (type == CustomerCreditTransactionType.Withdrawal && amount.Amount > decimal.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(amount));
            }

            // Amount and ending balance must be in one currency, because the owning collection
            // adds an amount to a previous ending balance and compares the sum with this ending
            // balance.
            Price.EnsureEqualCurrency(amount, endingCreditAmount);

            Id = id;
            ExternalId = externalId;
            SequenceNumber = sequenceNumber;
            Amount = amount;
            Type = type;
            EndingCreditBalanceAmount = endingCreditAmount;
            CreationTime = creationTime;
            Note = note;
            Meta = meta?.Clone();
        }

        [MaxLength(64)]
        public string Id { get; }

        /// <summary>
        /// The source id, if any
        /// </summary>
        [MaxLength(64)]
        public string ExternalId { get; private set; }

        /// <summary>
        /// Zero means "not yet numbered"; CustomerCreditTransactions.Add replaces zero with the
        /// next number in its sequence.
        /// </summary>
        public int SequenceNumber { get; internal set; }

        public Price Amount { get; private set; }

        public CustomerCreditTransactionType Type { get; private set; }

        public Price EndingCreditBalanceAmount { get; private set; }

        public DateTime CreationTime { get; private set; }

        public string Note { get; private set; }

        public Meta Meta { get; private set; }

        /// <summary>
        ///     Updates customer credit transaction with new information.
        /// </summary>
        /// <param name="update">Updated customer credit transaction information.</param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="update" /> is <see langword="null" />.
        /// </exception>
        public void Update([NotNull] UpdateCustomerCreditTransaction update)
        {
            if (update is null)
            {
                throw new ArgumentNullException(nameof(update));
            }

            Meta = update.Meta;
        }

        /// <summary>
        /// Compares by value, with sequence number and meta optional. Ids, external ids and notes
        /// use ordinal comparison. Creation times are both converted with ToUniversalTime, so a
        /// local time and the UTC time for the same instant compare equal.
        /// </summary>
        public sealed class EqualityComparer : IEqualityComparer<CustomerCreditTransaction>
        {
            public static readonly EqualityComparer Default = new EqualityComparer();

            /// <summary>
            /// Matches transactions with the same content regardless of their position in a ledger
            /// or their meta.
            /// </summary>
            public static readonly EqualityComparer IgnoreSequenceNumberAndMeta =
                new EqualityComparer(new Options {IgnoreSequenceNumber = true, IgnoreMeta = true});

            private readonly Options options;

            public EqualityComparer() : this(new Options {IgnoreMeta = false, IgnoreSequenceNumber = false}) { }

            public EqualityComparer(Options options)
            {
                this.options = options ?? throw new ArgumentNullException(nameof(options));
            }

            public bool Equals(CustomerCreditTransaction left, CustomerCreditTransaction right)
            {
                if (ReferenceEquals(left, right))
                {
                    return true;
                }

                if (left is null || right is null)
                {
                    return false;
                }

                if (StringComparer.Ordinal.Equals(left.Id, right.Id) &&
                    Comparers.ExternalId.Equals(left.ExternalId, right.ExternalId) &&
                    left.Amount == right.Amount && left.Type == right.Type &&
                    left.EndingCreditBalanceAmount == right.EndingCreditBalanceAmount &&
                    left.CreationTime.ToUniversalTime() == right.CreationTime.ToUniversalTime() &&
                    StringComparer.Ordinal.Equals(left.Note, right.Note))
                {
                    // Reached only when every always-compared value matches; each flag in options
                    // then skips its own check.
                    return (this.options.IgnoreSequenceNumber || left.SequenceNumber == right.SequenceNumber) &&
                           (this.options.IgnoreMeta || Equals(left.Meta, right.Meta));
                }

                return false;
            }

            /// <summary>
            /// Hashes the same values Equals compares and leaves out the ones the options ignore,
            /// so two transactions this comparer calls equal also get equal hash codes. A null
            /// transaction hashes to 0.
            /// </summary>
            public int GetHashCode(CustomerCreditTransaction transaction)
            {
                if (transaction is null)
                {
                    return 0;
                }

                var hashCode = new HashCode();
                hashCode.Add(transaction.Id, StringComparer.Ordinal);
                hashCode.Add(transaction.ExternalId, Comparers.ExternalId);
                hashCode.Add(transaction.Amount);
                hashCode.Add(transaction.Type);
                hashCode.Add(transaction.EndingCreditBalanceAmount);
                hashCode.Add(transaction.CreationTime.ToUniversalTime());
                hashCode.Add(transaction.Note, StringComparer.Ordinal);

                if (!this.options.IgnoreSequenceNumber)
                {
                    hashCode.Add(transaction.SequenceNumber);
                }

                if (!this.options.IgnoreMeta)
                {
                    hashCode.Add(transaction.Meta);
                }

                return hashCode.ToHashCode();
            }

            public sealed class Options
            {
                public bool IgnoreSequenceNumber { get; set; }

                public bool IgnoreMeta { get; set; }
            }
        }

        /// <summary>
        /// Ordinal comparers used for the two identifier strings.
        /// </summary>
        public static class Comparers
        {
            public static readonly StringComparer Id = StringComparer.Ordinal;
            public static readonly StringComparer ExternalId = StringComparer.Ordinal;
        }

        /// <summary>
        /// Uses EqualityComparer.Default, so sequence number and meta both take part.
        /// </summary>
        public bool Equals(CustomerCreditTransaction other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Returns the same instance when the number already matches. Otherwise it builds a new
        /// instance through the validating constructor, which runs every argument check again and
        /// clones Meta. The instance it is called on is left unchanged.
        /// </summary>
        internal CustomerCreditTransaction WithSequenceNumber(int sequenceNumber)
        {
            if (SequenceNumber == sequenceNumber)
            {
                return this;
            }

            return new CustomerCreditTransaction(Id, ExternalId, sequenceNumber, Amount, Type,
                                                 EndingCreditBalanceAmount, CreationTime, Note, Meta);
        }

        public static bool Equals(CustomerCreditTransaction left, CustomerCreditTransaction right)
        {
            return EqualityComparer.Default.Equals(left, right);
        }

        public override int GetHashCode()
        {
            return EqualityComparer.Default.GetHashCode(this);
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a CustomerCreditTransaction, null included, is unequal.
            return obj is CustomerCreditTransaction other && Equals(other);
        }

        public CustomerCreditTransaction DeepClone()
        {
            return new CustomerCreditTransaction(this);
        }

        /// <summary>
        /// Goes through the static Equals, so comparing with null does not throw: two nulls are
        /// equal, and one null is unequal.
        /// </summary>
        public static bool operator ==(CustomerCreditTransaction left, CustomerCreditTransaction right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(CustomerCreditTransaction left, CustomerCreditTransaction right)
        {
            return !(left == right);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        /// <summary>
        /// Exposes the sequence number as a nullable int for IMayHaveSequenceNumber; it is never
        /// null here.
        /// </summary>
        int? IMayHaveSequenceNumber.SequenceNumber => SequenceNumber;
    }
}
