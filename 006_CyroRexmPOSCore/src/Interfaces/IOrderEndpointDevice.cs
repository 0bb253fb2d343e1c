/*
 * Contract for a device at an order endpoint. It prints a preliminary ticket for a ticket and an
 * employee, and it processes an EndpointOrderContext.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Interfaces
{
    public interface IOrderEndpointDevice
    {
        Task PrintPreliminaryTicketAsync(Ticket ticket, UserInfo employee, CancellationToken cancellationToken);
        Task ProcessOrderAsync(EndpointOrderContext context, CancellationToken cancellationToken);
    }
}
