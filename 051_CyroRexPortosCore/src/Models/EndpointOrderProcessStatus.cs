using System;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Zero stands for a status that has not been determined yet.
    /// </summary>
    public enum EndpointOrderProcessStatus
    {
        Unknown = 0,

        /// <summary>
        /// All endpoints processed this order and accepted it.
        /// </summary>
        Delivered,

        /// <summary>
        /// At least one endpoint processed this order, but refused it.
        /// </summary>
        Refused,

        /// <summary>
        /// All endpoints failed to process this order.
        /// </summary>
        Failed,

        /// <summary>
        /// At least one endpoint accepted the order.
        /// </summary>
        Accepted,

        /// <summary>
        /// Order contains PLUs without any endpoint.
        /// Order has endpoint, but isn't inside the EndpointOrderingProcessParams.EndpointNames list.
        /// </summary>
        [Obsolete("This value will be removed in future release. Ignore it.")]
        ProcessSkipped,

        /// <summary>
        /// Declared last without a comment; its value follows the obsolete ProcessSkipped, so keep
        /// that member in place.
        /// </summary>
        Processed
    }
}
