namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Repositories
{
    using System.Threading;
    using System.Threading.Tasks;
    using CyroRex.Portos.Link.ExportModules.Plus.Xls.Services;

    /// <summary>
    ///     An interface to represent all data inside stock context.
    /// </summary>
    public interface IStockContextRepository
    {
        /// <summary>
        ///     Gets all entities.
        /// </summary>
        /// <param name="currencyLabel">
        ///     Currency for the application.
        /// </param>
        /// <param name="cancellationToken">
        ///     Application cancellation token.
        /// </param>
        /// <returns>
        ///     An <see cref="IStockContext">IStockContext</see> object.
        /// </returns>
        Task<IStockContext> GetAll(string currencyLabel, CancellationToken cancellationToken);

        /// <summary>
        ///     Deletes all data and replace it with a new from the <paramref name="context"/>.
        /// </summary>
        /// <param name="context">
        ///     The new data.
        /// </param>
        /// <param name="cancellationToken">
        ///     Application cancellation token.
        /// </param>
        Task ReplaceAll(IStockContext context, CancellationToken cancellationToken);
    }
}
