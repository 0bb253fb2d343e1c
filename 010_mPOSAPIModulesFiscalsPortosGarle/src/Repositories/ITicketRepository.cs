/*
 * Declares an asynchronous lookup of one ticket by fiscal name, dsrNumber and ticket number.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Models;


namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Repositories
{
    internal interface ITicketRepository
    {
        Task<Ticket> FindTicketOrDefaultAsync(string fiscalName, uint dsrNumber, uint ticketNumber,
            CancellationToken cancellationToken);
    }
}
