/*
 * Holds the data needed to create a customer credit transaction and gives it value equality
 * through a nested comparer. The explicit conversion fills one from an existing
 * CustomerCreditTransaction. Instance Equals and GetHashCode both delegate to the shared Default
 * comparer. Options on a comparer can leave Id, SequenceNumber and Meta out of both comparison and
 * hashing.
 */
using System;
using System.Collections.Generic;
using CyroRex.Configuration;

namespace CyroRex.Portos.Core.Models;

public sealed class CreateCustomerCreditTransaction : IEquatable<CreateCustomerCreditTransaction>, IMayHaveSequenceNumber
{
    public string? Id { get; set; }
    public int? SequenceNumber { get; set; }
    public string? ExternalId { get; set; }
    public Price Amount { get; set; }
    public Price? EndingCreditBalanceAmount { get; set; }
    public CustomerCreditTransactionType Type { get; set; }
    public DateTime CreationTime { get; set; }
    public string? Note { get; set; }
    public Meta? Meta { get; set; }

    /// <summary>
    /// Hashing and equality go through the same Default comparer, so instances used as set or
    /// dictionary keys match on the same fields.
    /// </summary>
    public override int GetHashCode() => EqualityComparer.Default.GetHashCode(this);

    public override bool Equals(object? obj) => Equals(obj as CreateCustomerCreditTransaction);

    public bool Equals(CreateCustomerCreditTransaction? other) => Equals(this, other);

    public static bool Equals(CreateCustomerCreditTransaction? left, CreateCustomerCreditTransaction? right) => EqualityComparer.Default.Equals(left, right);

    /// <summary>
    /// Meta goes through its Clone method, while a null Meta stays null; every other field is
    /// assigned as is.
    /// </summary>
    public static explicit operator CreateCustomerCreditTransaction(CustomerCreditTransaction transaction) => new()
    {
        Id = transaction.Id,
        SequenceNumber = transaction.SequenceNumber,
        ExternalId = transaction.ExternalId,
        Amount = transaction.Amount,
        EndingCreditBalanceAmount = transaction.EndingCreditBalanceAmount,
        Type = transaction.Type,
        Note = transaction.Note,
        CreationTime = transaction.CreationTime,
        Meta = transaction.Meta?.Clone(),
    };

    public sealed class EqualityComparer : IEqualityComparer<CreateCustomerCreditTransaction>
    {
        private readonly Options options;

        public EqualityComparer() : this(Options.New()) { }

        public EqualityComparer(Options options)
        {
            this.options = options ?? throw new ArgumentNullException(nameof(options));
        }

        public bool Equals(CreateCustomerCreditTransaction? left, CreateCustomerCreditTransaction? right)
        {
            // This also returns true when both sides are null.
            if (ReferenceEquals(left, right))
                return true;

            if (left is null || right is null)
                return false;

            // CreationTime is compared after ToUniversalTime, so a Local value and the Utc value
            // for the same instant are equal. EndingCreditBalanceAmount takes no part in equality
            // or hashing.
            return CustomerCreditTransaction.Comparers.ExternalId.Equals(left.ExternalId, right.ExternalId) &&
                   left.Amount == right.Amount &&
                   left.Type == right.Type &&
                   StringComparer.Ordinal.Equals(left.Note, right.Note) &&
                   left.CreationTime.ToUniversalTime() == right.CreationTime.ToUniversalTime() &&
                   (options.IgnoreId || StringComparer.Ordinal.Equals(left.Id, right.Id)) &&
                   (options.IgnoreSequenceNumber || left.SequenceNumber == right.SequenceNumber) &&
                   (options.IgnoreMeta || Equals(left.Meta, right.Meta));
        }

        public int GetHashCode(CreateCustomerCreditTransaction transaction)
        {
            var hash = new HashCode();
            // The hash skips exactly the fields that Equals may ignore, so objects that compare
            // equal hash alike; add any new compared field to both methods.
            if (!options.IgnoreSequenceNumber) hash.Add(transaction.SequenceNumber);
            hash.Add(transaction.ExternalId, CustomerCreditTransaction.Comparers.ExternalId);
            hash.Add(transaction.Amount);
            hash.Add(transaction.Type);
            hash.Add(transaction.CreationTime.ToUniversalTime());
            hash.Add(transaction.Note, StringComparer.Ordinal);

            if (!options.IgnoreId)    hash.Add(transaction.Id, StringComparer.Ordinal);
            // Meta is hashed with its own GetHashCode, matching the static object.Equals used for
            // it in Equals.
            if (!options.IgnoreMeta)  hash.Add(transaction.Meta);

            return hash.ToHashCode();
        }

        public sealed class Options
        {
            /// <summary>
            /// All flags start false, so options built without a builder make the comparer check
            /// every compared field.
            /// </summary>
            public static Options New(Action<Options>? builder = null)
            {
                var options = new Options();
                builder?.Invoke(options);
                return options;
            }

            /// <summary>
            /// Changes the instance in place and returns it for chaining; a comparer keeps this
            /// reference, so later changes alter its results.
            /// </summary>
            public Options Set(Action<Options> builder)
            {
                builder(this);
                return this;
            }

            public bool IgnoreId { get; set; } = default;
            public bool IgnoreSequenceNumber { get; set; } = default;
            public bool IgnoreMeta { get; set; } = default;
        }

        /// <summary>
        /// Built with every flag false.
        /// </summary>
        public static readonly EqualityComparer Default = new();
    }
}
