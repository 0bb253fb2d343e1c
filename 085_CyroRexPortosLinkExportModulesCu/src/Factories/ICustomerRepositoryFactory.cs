/*
 * Contract for getting a customer repository either from an Xls file path or from a directory that
 * holds the DBF table.
 */
using CyroRex.Portos.Link.ExportModules.Customers.Xls.Repositories;

namespace CyroRex.Portos.Link.ExportModules.Customers.Xls.Factories
{
    public interface ICustomerRepositoryFactory
    {

        ICustomerRepository GetFromXlsFile(string absoluteFilePath);

        ICustomerRepository GetFromDbfDirectory(string absoluteDirectoryPath);
    }
}
