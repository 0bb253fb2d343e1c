/*
 * Declares ticket lookups keyed by daily sales report number: either the last closed ticket of a
 * report, or a ticket by its number within that report.
 */
using CyroRex.mPOS.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Fiscals.Virtual.Services
{
    internal interface ITicketService
    {
        Task<Ticket> GetLastClosedTicket(uint dsrNo, CancellationToken cancellationToken);
        Task<Ticket> Get(uint dsrNo, uint ticketNo, CancellationToken cancellationToken);
    }
}
