/*
 * Matches order endpoints of type "generic" and turns them into a printer device that writes
 * unformatted documents to a driver chosen from the endpoint address. Initialize wraps the
 * endpoint settings in one options object and gives the device a factory, so each document gets
 * its own FormatlessDocumentBuilder over those shared options.
 */
using System;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentBuilders;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Factories;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.DeviceInitializers
{
    public sealed class GenericOrderEndpointDeviceInitializer : IOrderEndpointDeviceInitializer
    {
        const string OrderEndpointType = "generic";

        public bool CanInitialize(OrderEndpoint orderEndpoint)
        {
            if (orderEndpoint == null) throw new ArgumentNullException(nameof(orderEndpoint));

            // Lowercasing makes the match case-insensitive, so "Generic" also qualifies.
            return orderEndpoint.Type.ToLower() == OrderEndpointType;
        }

        public IOrderEndpointDevice Initialize(OrderEndpoint orderEndpoint)
        {
            if (orderEndpoint == null) throw new ArgumentNullException(nameof(orderEndpoint));

            var settings = orderEndpoint.Settings;
            var options = new DocumentBuilderOptions(settings);

            var printerDriver = PrinterDriverFactory.Create(orderEndpoint.Address);
            var documentBuilderFactory = new Func<IDocumentBuilder>(() => new FormatlessDocumentBuilder(options));

            return new PrinterOrderEndpointDevice(printerDriver, documentBuilderFactory);
        }
    }
}
