using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Interfaces
{
    public static class IFiscalDeviceExtensions
    {
        /// <summary>
        /// Closes a ticket with print output and default Settings.
        /// </summary>
        public static Task<IFiscalClosedRecordInfo> CloseTicketAsync(this IFiscalDevice self, Ticket ticket, CancellationToken cancellationToken)
        {
            // This is a little bit hacky method, but is preventing from overflowing IFiscalDevice and its
            // implementations with obsolete overloads and generic type usage thanks to the extension method.
            var ticketOptions = new FiscalDeviceCloseTicketContextTicket(new PrintTicketFormOptions());
            var fiscalOptions = new Models.Settings();
            var fiscalContext = new FiscalDeviceCloseTicketContext(ticketOptions, fiscalOptions);
            return self.CloseTicketAsync(ticket, fiscalContext, cancellationToken);
        }
    }
}
