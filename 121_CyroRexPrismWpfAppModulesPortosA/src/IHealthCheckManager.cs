/*
 * A single asynchronous call that produces a PortosHealthReport, the aggregate model in the Models
 * namespace.
 */
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IHealthCheckManager
    {
        Task<PortosHealthReport> CheckHealthAsync(CancellationToken cancellationToken);
    }
}
