/*
 * Bundles how a closed ticket is delivered with the fiscal settings used to close it on a fiscal
 * device; both parts are required, so null for either throws ArgumentNullException, and neither
 * can change later.
 */
using System;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Interfaces
{
    public class FiscalDeviceCloseTicketContext
    {
        public FiscalDeviceCloseTicketContext(
            FiscalDeviceCloseTicketContextTicket ticketOptions,
            Models.Settings fiscalOptions)
        {
            this.Ticket = ticketOptions ?? throw new ArgumentNullException(nameof(ticketOptions));
            this.FiscalOptions = fiscalOptions ?? throw new ArgumentNullException(nameof(fiscalOptions));
        }

        public FiscalDeviceCloseTicketContextTicket Ticket { get; }
        public Models.Settings FiscalOptions { get; }
    }
}
