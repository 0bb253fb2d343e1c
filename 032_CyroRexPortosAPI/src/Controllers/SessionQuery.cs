/*
 * Query options for sessions that always start with an empty SessionQueryFilter and a sort.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.API.Infrastructure.Models;

using CyroRex.Data.Querying;
using CyroRex.NData;

namespace CyroRex.Portos.API.Controllers
{
    public class SessionQuery : NData.QueryOptions<SessionQueryFilter, Session>
    {
        public SessionQuery()
            : this(new SortOptions<Session>())
        {

        }

        public SessionQuery(ISortOptions sort)
            : base(sort)
        {
            // The filter is never null unless a caller sets it.
            this.Filter = new SessionQueryFilter();
        }
    }
}
