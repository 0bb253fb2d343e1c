namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Factories
{
    using System.Linq;
    using CyroRex.Portos.Link.ExportModules.Plus.Xls.Repositories;

    /// <summary>
    ///     Services sharing stock context.
    /// </summary>
    public interface IStockContextRepositoryFactory
    {
        /// <summary>
        ///     Gets a context provider from an input file.
        /// </summary>
        /// <param name="absoluteFilePath">
        ///     Absolute file path.
        /// </param>
        /// <returns>
        ///     External stock provider service.
        /// </returns>
        IStockContextRepository GetFromXlsFile(
            string absoluteFilePath,
            IXlsStockContextRepositoryConfiguration configuration);

        /// <summary>
        ///     Gets a context provider from an input directory.
        /// </summary>
        /// <param name="absoluteDirectoryPath">
        ///     Absolute directory path.
        /// </param>
        /// <returns>
        ///     External stock provider service.
        /// </returns>
        IStockContextRepository GetFromDbfDirectory(
            string absoluteDirectoryPath,
            IDbfStockContextRepositoryConfiguration configuration);
    }
}
