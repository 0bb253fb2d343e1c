/*
 * Reads and writes customers in one sheet of an Xls workbook through a sheet mapper over
 * CustomerXlsRow. FromFile chooses the sheet and builds the repository. Reads convert every row
 * with AsCustomer. Writes delete the existing file, convert every customer with FromCustomer and
 * hand the rows to the mapper's AddRange.
 */
using CyroRex.DBF.Mappers;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.Common.Helpers;
using CyroRex.Portos.Link.ExportModules.Customers.Xls.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CyroRex.Portos.Link.ExportModules.Customers.Xls.Repositories
{
    /// <summary>
    /// Represents repository for xls file.
    /// </summary>
    internal class CustomerXlsRepository : CustomerRepositoryBase
    {

        #region Object variables

        /// <summary>
        /// Kept so ReplaceAllInternal can delete the file before writing.
        /// </summary>
        private readonly string absoluteFilePath;

        private readonly XlsOleMapper<CustomerXlsRow> mapper;

        #endregion


        #region Constructor

        public CustomerXlsRepository(string absoluteFilePath, string sheetName)
        {
            this.absoluteFilePath = absoluteFilePath;

            this.mapper = XlsOleMapper<CustomerXlsRow>.FromFile(absoluteFilePath, sheetName);
        }

        #endregion


        #region Methods

        protected override IList<Customer> GetAllInternal(string currencyLabel)
        {
            var collection = mapper.GetAll();
            
            // Rows are converted eagerly into a new list; a row that fails to convert propagates
            // its exception as is, without the wrapping done by the DBF repository.
            return new List<Customer>(collection.Select((i) => i.AsCustomer(currencyLabel)));
        }

        protected override void ReplaceAllInternal(Customer[] customers)
        {
            // Deleting first keeps earlier content from remaining; because this happens before
            // conversion, a customer that fails to convert leaves no file at all.
            FileHelper.DeleteFileIfExists(absoluteFilePath);

            var items = new List<CustomerXlsRow>(customers.Select((i) => CustomerXlsRow.FromCustomer(i)));

            mapper.AddRange(items);
        }

        #endregion


        #region Static methods

        public static CustomerXlsRepository FromFile(string absoluteFilePath)
        {
            var xlsDatabase = new XlsDatabase(absoluteFilePath);

            // Defaults to "data" when the file does not exist yet or reports no sheets; otherwise
            // the first name returned is used, so a workbook listing sheets A and B uses A.
            var sheetName = "data";
            if (File.Exists(absoluteFilePath))
            {
                var sheetNames = xlsDatabase.GetSheetNames();

                if (sheetNames.Count > 0)
                {
                    sheetName = sheetNames.First();
                }
            }

            return new CustomerXlsRepository(absoluteFilePath, sheetName);
        }

        #endregion
    }
}
