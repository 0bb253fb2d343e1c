/*
 * Device used for inactive endpoints. Printing a preliminary ticket does nothing, and processing
 * an order marks every item as processed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Orders
{
    internal sealed class OfflineOrderEndpointDevice : IOrderEndpointDevice
    {
        /// <summary>
        /// Single shared instance. OrderEndpointManager returns it for inactive endpoints and
        /// recognizes it by its type.
        /// </summary>
        public static readonly OfflineOrderEndpointDevice Instance = new OfflineOrderEndpointDevice();

        Task IOrderEndpointDevice.PrintPreliminaryTicketAsync(Ticket ticket, UserInfo employee, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        Task IOrderEndpointDevice.ProcessOrderAsync(EndpointOrderContext context, CancellationToken cancellationToken)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Marks all items as processed so callers see the order as handled.
            context.SetAllOrderItemsStatus(EndpointOrderProcessStatus.Processed);

            return Task.CompletedTask;
        }
    }
}
