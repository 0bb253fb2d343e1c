/*
 * Declares the VAT-rate operations, each taking the caller's PortosPrincipal first. Reads and
 * counts follow the same three-form and filtered/unfiltered split as the other services. Single
 * records are looked up and deleted by a byte category. UpdateOrCreate and Create take a Vat
 * object directly.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Data.Querying;

namespace CyroRex.mPOS.Core.Services
{
    public interface IVatService
    {
        IQueryable<Vat> GetAll(PortosPrincipal user);
        Task<Vat[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        Task<IQueryResult<Vat>> GetAll(PortosPrincipal user, VatQuery query, CancellationToken cancellationToken);
        
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        Task<long> Count(PortosPrincipal user, VatQueryFilter filter, CancellationToken cancellationToken);
        
        Task<Vat> GetByCategory(PortosPrincipal user, byte category, CancellationToken cancellationToken);

        Task<Vat> UpdateOrCreate(PortosPrincipal user, Vat vat, CancellationToken cancellationToken);
        Task<Vat> Create(PortosPrincipal user, Vat vat, CancellationToken cancellationToken);
        Task<Vat> DeleteByCategory(PortosPrincipal user, byte category, CancellationToken cancellationToken);
    }
}
