namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Factories
{
    using CyroRex.Portos.Link.ExportModules.Plus.Xls.Repositories;

    public class StockContextRepositoryFactory : IStockContextRepositoryFactory
    {
        /// <summary>
        /// The XLS source is a single file. The DBF source is a directory, read with its own
        /// configuration.
        /// </summary>
        public IStockContextRepository GetFromXlsFile(
            string absoluteFilePath,
            IXlsStockContextRepositoryConfiguration configuration)
        {
            return StockContextXlsRepository.FromFile(absoluteFilePath, configuration);
        }

        public IStockContextRepository GetFromDbfDirectory(
            string absoluteDirectoryPath,
            IDbfStockContextRepositoryConfiguration configuration)
        {
            return new StockContextDbfRepository(absoluteDirectoryPath, configuration);
        }
    }
}
