/*
 * Supplies FuncInvoker's per-pair call: each queued device and context becomes a started Task that
 * sends the context to the device. A device failure is caught and recorded by marking all of the
 * context's items Failed, so the Task completes normally.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.OrderManagement
{
    internal class ProcessOrderInvoker : FuncInvoker<IOrderEndpointDevice, EndpointOrderContext, Task>
    {
        protected override Func<IOrderEndpointDevice, EndpointOrderContext, Task> Method
        {
            get { return InvokeOrderContextOnEndpoint; }
        }

        private async Task InvokeOrderContextOnEndpoint(IOrderEndpointDevice device, EndpointOrderContext endpointOrderContext)
        {
            try
            {
                // With CancellationToken.None, nothing here can cancel a device call once it has
                // started.
                await device.ProcessOrderAsync(endpointOrderContext, CancellationToken.None);
            }
            catch (Exception)
            {
                endpointOrderContext.SetAllOrderItemsStatus(EndpointOrderProcessStatus.Failed);
            }
        }
    }
}
