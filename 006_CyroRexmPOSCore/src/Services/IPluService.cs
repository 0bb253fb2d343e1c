using AutoMapper;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Services {
    /// <summary>
    /// Declares user-scoped access to Plu records. It offers a deferred IQueryable, a fetched
    /// array, an IQueryResult driven by a PluQuery, and plain and filtered counts as long. It also
    /// provides lookup, create, upsert and delete. Records are identified either by a structured
    /// PluId or by a string id. Every member takes the PortosPrincipal first.
    /// </summary>
    public interface IPluService {
        System.Linq.IQueryable<CyroRex.mPOS.Core.Models.Plu> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.Plu[]> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        /// <summary>
        /// The query and the count filter are separate types, PluQuery and PluQueryFilter, so a
        /// count is taken from a filter alone.
        /// </summary>
        System.Threading.Tasks.Task<CyroRex.Data.Querying.IQueryResult<CyroRex.mPOS.Core.Models.Plu>> GetAll(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, PluQuery query, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<long> Count(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, PluQueryFilter filter, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get is overloaded on the key form: a PluId here and a string in the next overload.
        /// Delete accepts only the string form.
        /// </summary>
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.Plu> Get(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, CyroRex.mPOS.Core.Models.PluId id, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.Plu> Get(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, string id, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.Plu> Create(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, Plu plu, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.Plu> UpdateOrCreate(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, Plu plu, System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task<CyroRex.mPOS.Core.Models.Plu> Delete(CyroRex.mPOS.Core.Models.Security.PortosPrincipal user, string id, System.Threading.CancellationToken cancellationToken);
    }
}
