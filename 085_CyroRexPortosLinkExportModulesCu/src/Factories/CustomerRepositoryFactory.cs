/*
 * Builds customer repositories for two sources: an Xls workbook path goes to
 * CustomerXlsRepository.FromFile, which picks the sheet, and a directory path goes to
 * CustomerDbfRepository, which opens CUSTOMER.DBF there.
 */
using CyroRex.Portos.Link.ExportModules.Customers.Xls.Repositories;

namespace CyroRex.Portos.Link.ExportModules.Customers.Xls.Factories
{
    public class CustomerRepositoryFactory : ICustomerRepositoryFactory
    {

        #region ICustomerRepositoryFactory

        public ICustomerRepository GetFromXlsFile(string absoluteFilePath)
        {
            return CustomerXlsRepository.FromFile(absoluteFilePath);
        }

        public ICustomerRepository GetFromDbfDirectory(string absoluteDirectoryPath)
        {
            return new CustomerDbfRepository(absoluteDirectoryPath);
        }

        #endregion
    }
}
