/*
 * Prints a preliminary ticket to the default order endpoint set on the identity's cash-register
 * device. The endpoint name is read from the device settings; a missing device or a blank name
 * throws before anything is sent to the ticket manager.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Resources;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public static class ITicketManagerExtensions
    {
        public static Task PrintPreliminaryTicketToDefaultOrderEndpointAsync(this ITicketManager self, string ticketId, ICashRegisterPortosIdentity identity, CancellationToken cancellationToken)
        {
            string orderEndpointName = GetDefaultOrderEndpointName(identity);
            var context = new PrintPreliminaryTicketContext { OrderEndpointName = orderEndpointName };

            return self.PrintPreliminaryTicketAsync(ticketId, context, cancellationToken);
        }

        private static string GetDefaultOrderEndpointName(ICashRegisterPortosIdentity identity)
        {
            // GetDevice throws UnauthorizedException when the identity has no device. A null,
            // empty or whitespace name throws InvalidOperationException with a resource message.
            string orderEndpointName = identity.GetDevice().Settings.DefaultOrderEndpointName;
            if (string.IsNullOrWhiteSpace(orderEndpointName))
            {
                throw new InvalidOperationException(Messages.DefaultPreliminaryTicketPrinterIsNotSet);
            }

            return orderEndpointName;
        }
    }
}
