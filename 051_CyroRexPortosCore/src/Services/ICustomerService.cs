/*
 * Defines customer storage on behalf of a PortosPrincipal, with more ways to find a customer than
 * the sibling services: by id, by a batch of ids, by a metadata key and value, by card serial
 * number, by card external id, or by external id. Writes accept one customer or a read-only list,
 * and deletion works by id or by external id.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Services
{
    public interface ICustomerService
    {
        IQueryable<Customer> GetAll(PortosPrincipal user);

        Task<Customer[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);

        Task<IQueryResult<Customer>> GetAll(PortosPrincipal user, CustomerQuery query, CancellationToken cancellationToken);
        


        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        
        Task<long> Count(PortosPrincipal user, CustomerQueryFilter filter, CancellationToken cancellationToken);

        Task<Customer> GetByMeta(PortosPrincipal user, String key, String value, CancellationToken cancellationToken);

        Task<Customer> Get(PortosPrincipal user, String id, CancellationToken cancellationToken);

        /// <summary>
        /// Batch form of Get that returns an array for the supplied ids.
        /// </summary>
        Task<Customer[]> GetAll(PortosPrincipal user, String[] ids, CancellationToken cancellationToken);

        Task<Customer> GetByCardSerialNumber(PortosPrincipal user, String cardSerialNumber, CancellationToken cancellationToken);

        Task<Customer> GetByCardExternalId(PortosPrincipal user, String cardExternalId, CancellationToken cancellationToken);

        Task<Customer> GetByExternalId(PortosPrincipal user, String externalId, CancellationToken cancellationToken);

        Task<Customer> Create(PortosPrincipal user, Customer customer, CancellationToken cancellationToken);

        Task<Customer> UpdateOrCreate(PortosPrincipal user, Customer customer, CancellationToken cancellationToken);

        /// <summary>
        /// Batch upsert that takes and returns a read-only list of customers.
        /// </summary>
        Task<IReadOnlyList<Customer>> UpdateOrCreate(PortosPrincipal user, IReadOnlyList<Customer> customers, CancellationToken cancellationToken);

        Task<Customer> Delete(PortosPrincipal user, String id, CancellationToken cancellationToken);
        
        /// <summary>
        /// Deletes by external id instead of internal id, and returns a Customer.
        /// </summary>
        Task<Customer> DeleteByExternalId(PortosPrincipal user, String externalId, CancellationToken cancellationToken);
    }
}
