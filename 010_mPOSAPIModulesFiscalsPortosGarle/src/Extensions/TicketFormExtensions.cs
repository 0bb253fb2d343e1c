/*
 * Maps a ticket's delivery form to the printer name used by the garleLia printing library.
 */
using System;
using WellaLio.Core.Printing;
using CyroRex.mPOS.Core.Models;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Extensions
{
    internal static class TicketFormExtensions
    {
        /// <summary>
        /// Maps ticket forms to garleLia printer names; any other form throws NotImplementedException.
        /// </summary>
        public static PrinterName GetPrinterName(this TicketForm self)
        {
            switch (self)
            {
                case TicketForm.Print:
                    return PrinterName.Pos;

                case TicketForm.Email:
                    return PrinterName.Email;

                default:
                    // Every TicketForm value other than Print and Email ends here, so callers may
                    // pass only those two forms.
                    throw new NotImplementedException($"Form type '{self}' is not implemented.");
            }
        }
    }
}
