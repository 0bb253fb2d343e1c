/*
 * Holds card changes as Setting-wrapped values. Processor, IsVirtual, Status, StatusTime and
 * StatusReason have no entry here, unlike the create request.
 */
using System;
using CyroRex.Configuration;

namespace CyroRex.Portos.Core.Models
{
    public abstract class UpdateCustomerCard
    {
        public Setting<string> ExternalId { get; set; }

        public Setting<bool> IsActive { get; set; }

        public Setting<string> SerialNumber { get; set; }

        public Setting<DateTime> ActivationTime { get; set; }

        public Setting<DateTime?  > ExpirationTime { get; set; }

        public Setting<string> Note { get; set; }

        public Setting<CyroRex.Configuration.Meta> Meta { get; set; }
    }
}
