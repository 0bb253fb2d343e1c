namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Factories
{
    using CyroRex.mPOS.Core.Models;

    /// <summary>
    ///     Configuración del repositorio de contexto de stock
    ///     leído de archivos DBF.
    /// </summary>
    public interface IDbfStockContextRepositoryConfiguration
    {
        /// <summary>
        ///     <see cref="Plu"/> PLU import name format.
        /// </summary>
        string PluImportNameFormat { get; }

        /// <summary>
        ///     <see cref="Plu"/> PLU import description format.
        /// </summary>
        string PluImportDescriptionFormat { get; }

        /// <summary>
        ///     Path to the directory where the reading of DBF files will take place.
        /// </summary>
        string DataDirectoryPath { get; }
    }
}
