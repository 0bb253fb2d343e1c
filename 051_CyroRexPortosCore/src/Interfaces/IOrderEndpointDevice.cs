/*
 * Device contract, health-checkable and disposable, that prints a preliminary ticket for an
 * employee and processes orders through its order endpoint, asynchronously with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Interfaces
{
    public interface IOrderEndpointDevice : IHealthCheck, System.IDisposable
    {
        IOrderEndpoint OrderEndpoint { get; }

        Task PrintPreliminaryTicketAsync(Ticket ticket, UserInfo employee, CancellationToken cancellationToken);

        Task ProcessOrderAsync(EndpointOrderContext context, CancellationToken cancellationToken);
    }
}
