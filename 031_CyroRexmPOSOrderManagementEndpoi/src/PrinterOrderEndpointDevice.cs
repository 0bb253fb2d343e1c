/*
 * Bridges the order-management core to a printer. For each request it takes a fresh builder from
 * the factory delegate, renders a document and hands it to the injected driver. For orders, it
 * then records the outcome on every item of the context.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentFactories;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Extensions;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic
{
    internal sealed class PrinterOrderEndpointDevice : IOrderEndpointDevice
    {
        private readonly IPrinterDriver driver;
        /// <summary>
        /// Called once per document, so no builder state carries over between prints.
        /// </summary>
        private readonly Func<IDocumentBuilder> builderFactory;

        public PrinterOrderEndpointDevice(IPrinterDriver driver, Func<IDocumentBuilder> builderFactory)
        {
            this.driver = driver ?? throw new ArgumentNullException(nameof(driver));
            this.builderFactory = builderFactory ?? throw new ArgumentNullException(nameof(builderFactory));
        }

        public Task PrintPreliminaryTicketAsync(Ticket ticket, UserInfo employee, CancellationToken cancellationToken)
        {
            if (ticket is null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }
            if (employee is null)
            {
                throw new ArgumentNullException(nameof(employee));
            }

            // The document is built before the task is returned, so argument and rendering errors
            // throw directly from this call rather than through the task.
            var factory = new PreliminaryTicketDocumentFactory(builderFactory(), ticket, employee);
            var document = factory.Create();

            return PrintAsync(document, cancellationToken);
        }

        public async Task ProcessOrderAsync(EndpointOrderContext context, CancellationToken cancellationToken)
        {
            // Here the method is async, so a null context or a rendering error faults the returned
            // task, and no item status is set because the try block has not been reached.
            var factory = new OrderDocumentFactory(builderFactory(), context);
            var document = factory.Create();

            try
            {
                await PrintAsync(document, cancellationToken).ConfigureAwait(false);
                // Items are marked Processed only after the driver's task completes.
                context.SetAllOrderItemsStatus(EndpointOrderProcessStatus.Processed);
            }
            catch(Exception)
            {
                // Any failure, including cancellation, marks every item Failed; the exception is
                // then rethrown unchanged.
                context.SetAllOrderItemsStatus(EndpointOrderProcessStatus.Failed);
                throw;
            }
        }

        private Task PrintAsync(IDocument document, CancellationToken cancellationToken)
        {
            return driver.PrintAsync(document, cancellationToken);
        }
    }
}
