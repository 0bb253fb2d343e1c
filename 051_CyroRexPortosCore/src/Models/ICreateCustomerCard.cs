using CyroRex.Configuration;
using System;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Data for creating a customer card; only Processor is read-only.
    /// </summary>
    public interface ICreateCustomerCard
    {
        string ExternalId { get; set; }

        /// <summary>
        /// Whether the card is active. If the card is not active, the customer cannot purchase using the card, but can still use it to log in.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Indicates whether card is virtual (coming from checkout) or phisical
        /// </summary>
        bool IsVirtual { get; set; }

        /// <summary>
        /// Card's serial number.
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// Determines which service will perform card issuance.
        /// </summary>
        string Processor { get; }

        /// <summary>
        /// Status is set together with StatusTime and StatusReason.
        /// </summary>
        CustomerCardState Status { get; set; }
        DateTime? StatusTime { get; set; }
        string StatusReason { get; set; }
        DateTime ActivationTime { get; set; }
        /// <summary>
        /// Null means the card has no expiration time.
        /// </summary>
        DateTime? ExpirationTime { get; set; }
        string Note { get; set; }
        Meta Meta { get; set; }
    }
}
