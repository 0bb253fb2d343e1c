using CyroRex.mPOS.Core.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.Customers.Xls.Repositories
{
    /// <summary>
    /// Represents a generic collection access contract.
    /// </summary>
    public interface ICustomerRepository
    {

        /// <summary>
        /// Atomically returns a collection of all elements.
        /// </summary>
        /// <param name="currencyLabel">The iso label of customer's credit.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        Task<IList<Customer>> GetAll(string currencyLabel, CancellationToken cancellationToken);

        /// <summary>
        /// Clears all current and sets new elements.
        /// </summary>
        /// <param name="customers">The customers.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        Task ReplaceAll(Customer[] customers, CancellationToken cancellationToken);
    }
}
