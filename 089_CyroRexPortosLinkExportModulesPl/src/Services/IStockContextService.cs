namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Services
{
    using System;
    using CyroRex.Portos.Link.Infrastructure.Models;
    using CyroRex.Portos.Link.Infrastructure.Services;
    using System.Threading;
    using System.Threading.Tasks;
    using CyroRex.mPOS.Core.Services;

    /// <summary>
    ///     Service for managing stock context/
    /// </summary>
    public interface IStockContextService
    {
        /// <summary>
        ///     Obtains the whole stock context.
        /// </summary>
        /// <param name="cancellationToken">
        ///     Application cancellation token.
        /// </param>
        /// <returns>
        ///     The whole stock context.
        /// </returns>
        Task<IStockContext> GetData(CancellationToken cancellationToken);

        /// <summary>
        ///     Updates data for all entities inside a stock context.
        /// </summary>
        /// <param name="context">
        ///     An <see cref="IStockContext">IStockContext</see> object.
        /// </param>
        /// <param name="progress">
        ///     An object responsible for control the progress. 
        /// </param>
        /// <param name="cancellationToken">
        ///     Application cancellation token.
        /// </param>
        Task<Warnings> UpdateData(
            IStockContext context,
            IProgress<ProgressValue> progress,
            CancellationToken cancellationToken);


        /// <summary>
        ///     Deletes all data for all entities inside a stock context.
        /// </summary>
        /// <param name="context">
        ///     An <see cref="IStockContext">IStockContext</see> object.
        /// </param>
        /// <param name="options">
        ///     Options for proper deletion.
        /// </param>
        /// <param name="progress">
        ///     An object responsible for control the progress. 
        /// </param>
        /// <param name="cancellationToken">
        ///     Application cancellation token.
        /// </param>
        Task DeleteData(
            IStockContext context, StockContextDeleteOptions options,
            IProgress<ProgressValue> progress,
            CancellationToken cancellationToken);
    }

    /// <summary>
    ///     Options for proper deletion.
    /// </summary>
    [Flags]
    public enum StockContextDeleteOptions
    {
        /// <summary>
        ///     No selection processed.
        /// </summary>
        None = 0,

        /// <summary>
        ///     <see cref="IStockContext.ArticleCategories"/>.
        /// </summary>
        ArticleCategories = 0b00001,

        /// <summary>
        ///     <see cref="IStockContext.Plus"/>.
        /// </summary>
        Plus = 0b00010,

        /// <summary>
        ///     <see cref="IStockContext.OrderEndpoints"/>.
        /// </summary>
        OrderEndpoints = 0b00100,

        /// <summary>
        ///     <see cref="IStockContext.Stocks"/>.
        /// </summary>
        Stocks = 0b01000,

        /// <summary>
        ///     <see cref="IStockContext.Vats"/>.
        /// </summary>
        Vats = 0b10000,

        /// <summary>
        ///     <see cref="IStockContext.Companies"/>.
        /// </summary>
        Companies = 0b100000
    }
}
