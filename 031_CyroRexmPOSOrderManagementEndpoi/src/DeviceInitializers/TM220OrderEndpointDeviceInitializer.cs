/*
 * Matches order endpoints of type "tm220" and builds a printer device that formats documents with
 * EpsonDocumentBuilder, whose buzzer step writes nothing. Unlike the other initializers, it
 * overrides the option defaults.
 */
using System;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentBuilders;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Factories;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.DeviceInitializers
{
    public sealed class TM220OrderEndpointDeviceInitializer : IOrderEndpointDeviceInitializer
    {
        private const string OrderEndpointType = "tm220";

        public bool CanInitialize(OrderEndpoint orderEndpoint)
        {
            if (orderEndpoint == null) throw new ArgumentNullException(nameof(orderEndpoint));

            return orderEndpoint.Type.ToLower() == OrderEndpointType;
        }

        public IOrderEndpointDevice Initialize(OrderEndpoint orderEndpoint)
        {
            if (orderEndpoint == null) throw new ArgumentNullException(nameof(orderEndpoint));

            var settings = orderEndpoint.Settings;
            // These defaults apply only when the settings leave the values unset: 32 characters
            // per line (16 if the logo is double width) and 4 blank lines before the cut.
            var options = new DocumentBuilderOptions(settings, defaultCharactersPerLine: 32, defaultNumberOfLinesOnDocumentEnd: 4);

            var printerDriver = PrinterDriverFactory.Create(orderEndpoint.Address);
            var documentBuilderFactory = new Func<IDocumentBuilder>(() => new EpsonDocumentBuilder(options));

            return new PrinterOrderEndpointDevice(printerDriver, documentBuilderFactory);
        }
    }
}
