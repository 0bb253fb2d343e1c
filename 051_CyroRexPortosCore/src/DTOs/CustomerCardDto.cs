/*
 * Defines the abstract base for customer card DTOs and the shared part of their deep cloning.
 * Json.NET reads Processor through JsonSubtypes to pick the concrete type: "G" gives
 * CustomerGeneralCardDto and "P" gives CustomerPhysicalCardDto. Each subclass's DeepClone creates
 * an instance of its own type and hands it to the protected DeepClone, which fills in the common
 * fields.
 */
using JsonSubTypes;
using Newtonsoft.Json;
using CyroRex.Configuration;
using CyroRex.Data;
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
    [JsonConverter(typeof(JsonSubtypes), nameof(Processor))]
    [JsonSubtypes.KnownSubType(typeof(CustomerGeneralCardDto), "G")]
    [JsonSubtypes.KnownSubType(typeof(CustomerPhysicalCardDto), "P")]
    public abstract class CustomerCardDto : IDeepCloneable<CustomerCardDto>
    {
        public abstract CustomerCardDto DeepClone();

        protected virtual void DeepClone(CustomerCardDto destination)
        {
            if (destination is null)
            {
                throw new ArgumentNullException(nameof(destination));
            }

            // Processor is copied along with the other card fields, so a serialized clone keeps
            // its subtype discriminator.
            destination.ActivationTime = ActivationTime;
            destination.ExpirationTime = ExpirationTime;
            destination.ExternalId = ExternalId;
            destination.IsActive = IsActive;
            destination.IsVirtual = IsVirtual;
            // Meta is rebuilt through its constructor rather than assigned, so the clone gets its
            // own Meta object.
            destination.Meta = new Meta(Meta);
            destination.Note = Note;
            destination.Processor = Processor;
            destination.SerialNumber = SerialNumber;
            destination.Status = Status;
            destination.StatusReason = StatusReason;
            destination.StatusTime = StatusTime;
        }

        object IDeepCloneable.DeepClone() => DeepClone();

        public string ExternalId { get; set; }
        public bool IsActive { get; set; }
        public bool IsVirtual { get; set; }
        public string SerialNumber { get; set; }
        public string Processor { get; set; }

        public CustomerCardState Status { get; set; }
        public DateTime? StatusTime { get; set; }
        public string StatusReason { get; set; }

        public DateTime ActivationTime { get; set; }
        public DateTime? ExpirationTime { get; set; }
        public string Note { get; set; }

        public Meta Meta { get; set; }
    }
}
