/*
 * Reads and validates the device configuration of one fiscal from its settings store at
 * construction and exposes it as read-only values. The DKP, Server and ResponseTimeout are
 * required, and the constructor throws when any of them is missing or invalid. The other entries
 * are optional and fall back to defaults or stay unset.
 */
namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    using System;
    using WellaLio.Core.Data;
    using CyroRex.mPOS.Core.Models;

    internal class GarleliaFiscalDeviceSettings
    {
        public GarleliaFiscalDeviceSettings(IFiscal fiscal)
        {
            if (fiscal == null)
            {
                throw new ArgumentNullException("fiscal");
            }

            // The DKP is checked with ORPCode.IsValid before the explicit cast, so an invalid code
            // surfaces as an ArgumentException on the fiscal parameter.
            if (!ORPCode.IsValid(fiscal.DKP))
            {
                throw new ArgumentException("Invalid DKP.", "fiscal");
            }

            CashRegisterCode = (ORPCode)fiscal.DKP;

            var settings = fiscal.Settings;

            // Server must be present, readable as a string and non-empty.
            if (!settings.TryGetAs("Server", out string server) || String.IsNullOrEmpty(server))
            {
                throw new ArgumentException("Invalid 'Server' setting value.", "fiscal");
            }

            Server = server;

            // ResponseTimeout must be present and readable as uint; zero is accepted.
            if (!settings.TryGetAs("ResponseTimeout", out uint responseTimeout))
            {
                throw new ArgumentException("Invalid 'ResponseTimeout' setting value.", "fiscal");
            }

            ResponseTimeout = responseTimeout;

            // Header and Footer stay null when the setting is missing.
            if (settings.TryGetAs("Header", out string header))
            {
                Header = header;
            }

            if (settings.TryGetAs("Footer", out string footer))
            {
                Footer = footer;
            }

            // Flags missing from the settings take the defaults given here, e.g. MergeItems and
            // PrintZeroAmountItems default to true and TestMode to false.
            TestMode = settings.GetAsOrDefault("TestMode", false);
            MergeItems = settings.GetAsOrDefault("MergeItems", true);
            PrintZeroAmountItems = settings.GetAsOrDefault("PrintZeroAmountItems", true);
            PrintItemComment = settings.GetAsOrDefault("PrintItemComment", false);
            PrintTicketCopy = settings.GetAsOrDefault("PrintTicketCopy", false);
            IsDailySalesReportPrintOutputEnabled = settings.GetAsOrDefault("IsDailySalesReportPrintOutputEnabled", true);

            // A missing, unreadable or zero interval leaves DailySalesReportInterval null.
            if (settings.TryGetAs("DailySalesReportInterval", out uint dailySalesReportInterval) && dailySalesReportInterval > 0)
            {
                DailySalesReportInterval = dailySalesReportInterval;
            }

            if (settings.TryGetAs("IsFooterDoubleHeightAndWithEnabled", out bool isFooterDoubleHeightAndWithEnabled))
            {
                IsFooterDoubleHeightAndWithEnabled = isFooterDoubleHeightAndWithEnabled;
            }
        }

        public ORPCode CashRegisterCode { get; }
        public string Server { get; }
        public uint ResponseTimeout { get; }
        public string Header { get; }
        public string Footer { get; }
        public bool TestMode { get; }
        public bool MergeItems { get; }
        public bool PrintZeroAmountItems { get; }
        public bool PrintItemComment { get; }
        public bool PrintTicketCopy { get; }
        public bool IsDailySalesReportPrintOutputEnabled { get; }
        public uint? DailySalesReportInterval { get; }
        public bool IsFooterDoubleHeightAndWithEnabled { get; }

        /// <summary>
        /// Converts the stored whole hours to a TimeSpan, e.g. 24 gives one day; returns null when
        /// unset.
        /// </summary>
        public TimeSpan? GetDailySalesReportInterval()
        {
            if (DailySalesReportInterval.HasValue)
            {
                var dailySalesReportInterval = DailySalesReportInterval.Value;
                if (dailySalesReportInterval > 0)
                {
                    return TimeSpan.FromHours(dailySalesReportInterval);
                }
            }

            return null;
        }
    }
}
