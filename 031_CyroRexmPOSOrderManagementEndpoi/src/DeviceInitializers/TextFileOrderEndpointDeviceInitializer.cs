/*
 * Matches order endpoints of type "textfile" and builds a device that writes documents through a
 * TextFilePrinterDriver built directly from the endpoint address, rather than through
 * PrinterDriverFactory. Documents come from FormatlessDocumentBuilder, so text carries no styling,
 * though the ESC/POS commands that builder inherits for document start, logo and cut are still
 * written.
 */
using System;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentBuilders;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.PrinterDrivers;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.DeviceInitializers
{
    public sealed class TextFileOrderEndpointDeviceInitializer : IOrderEndpointDeviceInitializer
    {
        const string OrderEndpointType = "textfile";

        public bool CanInitialize(OrderEndpoint orderEndpoint)
        {
            if (orderEndpoint == null) throw new ArgumentNullException(nameof(orderEndpoint));

            // The comparison uses the lowercased type, so "TextFile" matches too.
            return orderEndpoint.Type.ToLower() == OrderEndpointType;
        }

        public IOrderEndpointDevice Initialize(OrderEndpoint orderEndpoint)
        {
            if (orderEndpoint == null) throw new ArgumentNullException(nameof(orderEndpoint));

            var settings = orderEndpoint.Settings;
            var options = new DocumentBuilderOptions(settings);

            var printerDriver = new TextFilePrinterDriver(orderEndpoint.Address);
            var documentBuilderFactory = new Func<IDocumentBuilder>(() => new FormatlessDocumentBuilder(options));

            return new PrinterOrderEndpointDevice(printerDriver, documentBuilderFactory);
        }
    }
}
