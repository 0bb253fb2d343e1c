/*
 * Asynchronous query for the tickets matching a TicketQuery, returned inside an IQueryResult.
 */
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Fiscals.Virtual
{
	public interface ITicketRepository
	{
		Task<IQueryResult<Ticket>> GetAll(TicketQuery query, CancellationToken cancellationToken);
	}
}
