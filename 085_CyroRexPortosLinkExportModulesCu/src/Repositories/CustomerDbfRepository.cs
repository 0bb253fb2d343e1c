/*
 * Reads and writes customers in the CUSTOMER.DBF table of a given directory through a DBF mapper
 * over CustomerDbfRow. The base class runs GetAllInternal and ReplaceAllInternal on a task.
 * Reading loads all rows first and then converts each one with AsCustomer. Writing converts each
 * customer with FromCustomer and hands the rows to the mapper's AddRange.
 */
using CyroRex.DBF.Mappers;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Customers.Xls.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Link.ExportModules.Customers.Xls.Repositories
{
    /// <summary>
    /// Represents repository for customer.dbf file.
    /// </summary>
    internal class CustomerDbfRepository : CustomerRepositoryBase
    {

        #region Object variables

        protected readonly DbfOleMapper<CustomerDbfRow> mapper;

        #endregion


        #region Static variables

        private const string FileName = "CUSTOMER.DBF";

        #endregion


        #region Constructor

        /// <summary>
        /// A null or empty path is rejected with ArgumentNullException; the mapper is bound to the
        /// fixed file name inside that directory.
        /// </summary>
        public CustomerDbfRepository(string absoluteDirectoryPath)
        {
            if (string.IsNullOrEmpty(absoluteDirectoryPath))
            {
                throw new ArgumentNullException(nameof(absoluteDirectoryPath));
            }

            this.mapper = DbfOleMapper<CustomerDbfRow>.FromFile(absoluteDirectoryPath, FileName);
        }

        #endregion


        #region Methods

        protected override IList<Customer> GetAllInternal(string currencyLabel)
        {
            IList<CustomerDbfRow> collection;
            // Any load failure is rethrown as InvalidOperationException, with the original as the
            // inner exception.
            try
            {
                collection = mapper.GetAll();
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Data cannot be loaded.", e);
            }

            int size = collection.Count;
            IList<Customer> result = new List<Customer>(size);

            for (int i = 0; i < size; i++)
            {
                CustomerDbfRow customerDbfRow = collection[i];

                // The first row that fails to convert stops the read and no partial list is
                // returned; the message carries the zero-based index and the total, e.g. 2 and 10
                // for the third of ten rows.
                try
                {
                    Customer customer = customerDbfRow.AsCustomer(currencyLabel);

                    result.Add(customer);
                }
                catch (Exception e)
                {
                    throw new InvalidOperationException($"Záznam ({i} z {size}) nie je možné previesť na zákaznícky účet.", e);
                }
            }

            return result;
        }

        /// <summary>
        /// Every customer is converted into the list before AddRange is called, so a conversion
        /// failure writes nothing.
        /// </summary>
        protected override void ReplaceAllInternal(Customer[] customers)
        {
            var collection = new List<CustomerDbfRow>(customers.Select((i) => (CustomerDbfRow.FromCustomer(i))));

            this.mapper.AddRange(collection);
        }

        #endregion
    }
}
