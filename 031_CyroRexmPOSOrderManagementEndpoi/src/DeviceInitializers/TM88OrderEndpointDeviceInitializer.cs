/*
 * Decides whether an order endpoint is of type "tm88", comparing case-insensitively, and turns
 * such an endpoint into a printer-backed order device. Initialize wraps the endpoint settings in
 * one builder options object, gets a printer driver for the endpoint address, and gives the device
 * a factory that creates a new Epson document builder on each call, all sharing that options
 * object.
 */
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentBuilders;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Factories;
using System;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.DeviceInitializers
{
    public sealed class TM88OrderEndpointDeviceInitializer : IOrderEndpointDeviceInitializer
    {
        private const string OrderEndpointType = "tm88";

        public bool CanInitialize(OrderEndpoint orderEndpoint)
        {
            if (orderEndpoint == null)
                throw new ArgumentNullException(nameof(orderEndpoint));

            // Lower-casing makes "TM88" and "Tm88" match too; a null Type throws
            // NullReferenceException here.
            return orderEndpoint.Type.ToLower() == OrderEndpointType;
        }

        public IOrderEndpointDevice Initialize(OrderEndpoint orderEndpoint)
        {
            if (orderEndpoint == null)
                throw new ArgumentNullException(nameof(orderEndpoint));

            var orderEndpointSettings = orderEndpoint.Settings;
            var builderOptions = new DocumentBuilderOptions(orderEndpointSettings, 42u, 0u);
            var printerDriver = PrinterDriverFactory.Create(orderEndpoint.Address);
            var documentBuilderFactory = new Func<IDocumentBuilder>(() => new EpsonDocumentBuilder(builderOptions));

            return new PrinterOrderEndpointDevice(printerDriver, documentBuilderFactory);
        }
    }
}
