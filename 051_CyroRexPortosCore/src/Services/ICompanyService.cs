/*
 * Defines company storage in which each call takes the acting PortosPrincipal and each company is
 * addressed by a string id rather than a label. Listing offers an IQueryable for further LINQ, a
 * loaded array, or a CompanyQuery result; Count returns long, optionally filtered.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Services
{
    public interface ICompanyService
    {
        IQueryable<Company> GetAll(PortosPrincipal user);
        
        Task<Company[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);

        Task<IQueryResult<Company>> GetAll(PortosPrincipal user, CompanyQuery query, CancellationToken cancellationToken);
        
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        
        Task<long> Count(PortosPrincipal user, CompanyQueryFilter filter, CancellationToken cancellationToken);

        /// <summary>
        /// Looks up a single company by the same id that Delete takes.
        /// </summary>
        Task<Company> Get(PortosPrincipal user, String id, CancellationToken cancellationToken);

        Task<Company> Create(PortosPrincipal user, Company company, CancellationToken cancellationToken);

        Task<Company> UpdateOrCreate(PortosPrincipal user, Company company, CancellationToken cancellationToken);

        Task<Company> Delete(PortosPrincipal user, String id, CancellationToken cancellationToken);
    }
}
