namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Services.ExportStages
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using CyroRex.Portos.Link.Infrastructure.Models;
    using CyroRex.Portos.Link.Infrastructure.Services;

    /// <summary>
    ///     A single stage of the stock context export.
    /// </summary>
    internal interface IExportStage
    {
        /// <summary>
        ///     Executes the stage.
        /// </summary>
        /// <param name="context">
        ///     A stock context.
        /// </param>
        /// <param name="progress">
        ///     An object responsible for control the progress.
        /// </param>
        /// <param name="cancellationToken">
        ///     Application cancellation token.
        /// </param>
        /// <returns>
        ///     Returns <see cref="Warnings">Warnings</see>.
        /// </returns>
        Task<Warnings> Execute(
            IStockContext context,
            IProgress<ProgressValue> progress,
            CancellationToken cancellationToken);
    }
}
