/*
 * Contract the view model uses to compute analytical group statistics asynchronously, with a
 * cancellation token.
 */
namespace CyroRex.Portos.Link.ExportModules.AnalyticalStats.Services
{
    using System.Threading.Tasks;
    using CyroRex.Portos.Link.ExportModules.AnalyticalStats.Models;

    public interface IAnalyticalStatsProvider
    {
        Task<AnalyticalGroupStats> GetAnalyticalStats(System.Threading.CancellationToken cancellationToken);
    }
}
