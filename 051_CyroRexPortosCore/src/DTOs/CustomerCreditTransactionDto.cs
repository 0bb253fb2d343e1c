/*
 * Represents one customer credit transaction as a DTO whose money values are PriceDto objects.
 * ToModel converts both amounts with ToPrice and passes everything positionally to the
 * CustomerCreditTransaction constructor. Create wraps the model's amounts with PriceDto.Create,
 * and DeepClone clones both PriceDto values and Meta.
 */
using CyroRex.Configuration;
using CyroRex.Data;
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
    public class CustomerCreditTransactionDto : IDeepCloneable<CustomerCreditTransactionDto>
    {
        public CustomerCreditTransaction ToModel()
        {
            var amount = Amount.ToPrice();
            var endingCreditBalanceAmount = EndingCreditBalanceAmount.ToPrice();

            // Arguments are positional, so their order must match the constructor: Id, ExternalId,
            // SequenceNumber, amount, Type, ending balance, CreationTime, Note, Meta.
            return new CustomerCreditTransaction(Id, ExternalId, SequenceNumber, amount, Type, endingCreditBalanceAmount, CreationTime, Note, Meta);
        }

        public static CustomerCreditTransactionDto Create(CustomerCreditTransaction transaction)
        {
            // There is no null check, so a null transaction fails at this first property read with
            // a NullReferenceException.
            var amount = PriceDto.Create(transaction.Amount);
            var endingCreditBalanceAmount = PriceDto.Create(transaction.EndingCreditBalanceAmount);

            return new CustomerCreditTransactionDto
            {
                Id = transaction.Id,
                ExternalId = transaction.ExternalId,
                SequenceNumber = transaction.SequenceNumber,
                Amount = amount,
                Type = transaction.Type,
                EndingCreditBalanceAmount = endingCreditBalanceAmount,
                CreationTime = transaction.CreationTime,
                Note = transaction.Note,
                Meta = transaction.Meta
            };
        }

        /// <summary>
        /// Both PriceDto members are cloned through their own DeepClone, so the clone does not
        /// share those price objects with the original.
        /// </summary>
        public CustomerCreditTransactionDto DeepClone() => new CustomerCreditTransactionDto
        {
            Id = Id,
            Amount = Amount.DeepClone(),
            CreationTime = CreationTime,
            EndingCreditBalanceAmount = EndingCreditBalanceAmount.DeepClone(),
            ExternalId = ExternalId,
            Meta = Meta is not null ? new Meta(Meta) : null,
            Note = Note,
            SequenceNumber = SequenceNumber,
            Type = Type
        };

        object IDeepCloneable.DeepClone() => DeepClone();

        public string Id { get; set; }
        public string ExternalId { get; set; }
        public int SequenceNumber { get; set; }
        public PriceDto Amount { get; set; }
        public CustomerCreditTransactionType Type { get; set; }
        public PriceDto EndingCreditBalanceAmount { get; set; }
        public DateTime CreationTime { get; set; }
        public string Note { get; set; }

        public Meta Meta { get; set; }
    }
}
