using CyroRex.mPOS.Core.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.Customers.Xls.Repositories
{
    /// <summary>
    /// Represents base class for customer repository.
    /// </summary>
    internal abstract class CustomerRepositoryBase :
    ICustomerRepository
    {

        #region Methodss

        protected abstract IList<Customer> GetAllInternal(string currencyLabel);

        protected abstract void ReplaceAllInternal(Customer[] customers);

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new default instance.
        /// </summary>
        public CustomerRepositoryBase()
        {
        }

        #endregion


        #region ICustomersRepository

        /// <summary>
        /// Atomically returns a collection of all elements.
        /// </summary>
        /// <param name="currencyLabel">The iso label of customer's credit.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public Task<IList<Customer>> GetAll(string currencyLabel, CancellationToken cancellationToken)
        {
            // Cancellation is honoured only before the work starts; once GetAllInternal runs, it
            // completes or throws.
            return Task<IList<Customer>>.Factory.StartNew(() =>
            {
                return GetAllInternal(currencyLabel);
            }, cancellationToken);
        }

        /// <summary>
        /// Clears all current and sets new elements.
        /// </summary>
        /// <param name="customers">The customers.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public Task ReplaceAll(Customer[] customers, CancellationToken cancellationToken)
        {
            // As with GetAll, the token only prevents scheduling, so a replace that has begun is
            // not interrupted and may leave the file partly written.
            return Task.Factory.StartNew(() =>
            {
                // The array is read on a background thread, so callers should not change it until
                // the task completes.
                ReplaceAllInternal(customers);

            }, cancellationToken);
        }

        #endregion
    }
}
