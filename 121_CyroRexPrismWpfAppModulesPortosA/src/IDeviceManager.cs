/*
 * Asynchronous contract for devices: filtered or full listings, and lookups by device name.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions
{
    public interface IDeviceManager
    {
        Task<IQueryResult<Device>> GetAllAsync(DeviceQuery query, CancellationToken cancellationToken);

        Task<IReadOnlyList<Device>> GetAllAsync(CancellationToken cancellationToken);

        Task<Device> GetByNameAsync(string deviceName, CancellationToken cancellationToken);

        /// <summary>
        /// This name lookup is typed to CashRegisterDevice rather than the general Device that
        /// GetByNameAsync returns.
        /// </summary>
        Task<CashRegisterDevice> GetCashRegisterByNameAsync(string deviceName, CancellationToken token);
    }
}
