/*
 * Picks a printer driver from an address string: socket, default spooler printer or named spooler
 * printer.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.PrinterDrivers;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.Factories
{
    internal class PrinterDriverFactory
    {
        public static IPrinterDriver Create(string printerAddress)
        {
            // An empty address selects the default spooler printer.
            if (string.IsNullOrEmpty(printerAddress))
            {
                return new WinSpoolDriver();
            }

            if (Regex.IsMatch(printerAddress, @"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}:\d{1,5}$"))
            {
                var separatorIndex = printerAddress.IndexOf(':');
                var ip = IPAddress.Parse(printerAddress.Substring(0, separatorIndex));
                var port = int.Parse(printerAddress.Substring(separatorIndex + 1));
                return new SocketDriver(ip, port);
            }

            // Anything else is treated as a spooler printer name, including host names and IPs
            // given without a port.
            return new WinSpoolDriver(printerAddress);
        }
    }
}
