/*
 * Abstract base for requests that create a customer card. A subclass fixes the processor name at
 * construction, or a copy constructor takes it from another request or from an existing
 * CustomerCard. After that the Processor setter only accepts the same value, compared ordinally.
 * The IsVirtual setter runs the overridable ValidateIsVirtual hook before it stores a value. The
 * copy constructors copy every field directly and pass Meta through Clone.
 */
using System;

namespace CyroRex.Portos.Core.Models
{
    public abstract class CreateCustomerCard : ICreateCustomerCard
    {
        private readonly string processor;
        private bool isVirtual;

        protected CreateCustomerCard(string processor)
        {
            // An empty name is rejected as well as null, so processor always holds a non-empty
            // value.
            if (string.IsNullOrEmpty(processor))
            {
                throw new ArgumentException("Value can not be null nor empty.", nameof(processor));
            }

            this.processor = processor;
            // Only SerialNumber gets a non-null default here; ExternalId, StatusReason and Note
            // stay null until set.
            SerialNumber = string.Empty;
        }

        protected CreateCustomerCard(CreateCustomerCard card)
        {
            if (card is null)
            {
                throw new ArgumentNullException(nameof(card));
            }

            ExternalId = card.ExternalId;
            IsActive = card.IsActive;
            SerialNumber = card.SerialNumber;
            // The backing field is assigned directly, so ValidateIsVirtual does not run while
            // copying.
            isVirtual = card.isVirtual;
            processor = card.processor;
            Status = card.Status;
            StatusTime = card.StatusTime;
            StatusReason = card.StatusReason;
            ActivationTime = card.ActivationTime;
            ExpirationTime = card.ExpirationTime;
            Note = card.Note;
            // Meta goes through Clone only when present; a null Meta stays null without a call.
            Meta = card.Meta?.Clone();
        }

        protected CreateCustomerCard(CustomerCard card)
        {
            if (card is null)
            {
                throw new ArgumentNullException(nameof(card));
            }

            ExternalId = card.ExternalId;
            IsActive = card.IsActive;
            SerialNumber = card.SerialNumber;
            isVirtual = card.IsVirtual;
            processor = card.Processor;
            Status = card.Status;
            StatusTime = card.StatusTime;
            StatusReason = card.StatusReason;
            ActivationTime = card.ActivationTime;
            ExpirationTime = card.ExpirationTime;
            Note = card.Note;
            Meta = card.Meta?.Clone();
        }

        public string ExternalId { get; set; }

        /// <summary>
        /// The setter never assigns: for a "P" card, setting "P" does nothing, while "G" or "p"
        /// throws, because the comparer is ordinal.
        /// </summary>
        public string Processor
        {
            get => processor;
            set
            {
                if (!CustomerCardProcessorNames.GetComparer().Equals(processor, value))
                {
                    throw new InvalidOperationException("Unable to change Processor to other than '" + processor + "'.");
                }
            }
        }

        public bool IsVirtual
        {
            get => isVirtual;
            set
            {
                ValidateIsVirtual(value);
                isVirtual = value;
            }
        }

        public bool IsActive { get; set; }

        public string SerialNumber { get; set; }

        public CustomerCardState Status { get; set; }

        public DateTime? StatusTime { get; set; }

        public string StatusReason { get; set; }

        public DateTime ActivationTime { get; set; }

        public DateTime? ExpirationTime { get; set; }

        public string Note { get; set; }

        public CyroRex.Configuration.Meta Meta { get; set; }

        /// <summary>
        /// The default hook accepts both values; subclasses override it to throw on values they
        /// forbid.
        /// </summary>
        protected virtual void ValidateIsVirtual(bool isVirtual)
        {
        }
    }
}
