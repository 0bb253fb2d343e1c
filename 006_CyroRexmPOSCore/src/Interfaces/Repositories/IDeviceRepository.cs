/*
 * Declares the asynchronous contract for Device records, addressed by name. Each member returns a
 * Task and takes a CancellationToken. Besides the usual GetAll, Count, create, update and delete
 * members, it offers one getter per device kind. Query and filter overloads narrow listing and
 * counting.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Interfaces.Repositories
{
    public interface IDeviceRepository : IQueryableRepository<Device>
    {
        Task<Device[]> GetAll(CancellationToken cancellationToken);
        Task<CyroRex.Data.Querying.IQueryResult<Device>> GetAll(DeviceQuery query, CancellationToken cancellationToken);
        Task<long> Count(CancellationToken cancellationToken);
        Task<long> Count(DeviceQueryFilter filter, CancellationToken cancellationToken);
        /// <summary>
        /// These four getters return arrays typed as CashRegisterDevice, PDADevice,
        /// BackOfficeDevice and ToolDevice. GetAll and GetByName work with the base Device type
        /// instead.
        /// </summary>
        Task<CashRegisterDevice[]> GetCashRegisterDevices(CancellationToken cancellationToken);
        Task<PDADevice[]> GetPDADevices(CancellationToken cancellationToken);
        Task<BackOfficeDevice[]> GetBackOfficeDevices(CancellationToken cancellationToken);
        Task<ToolDevice[]> GetToolDevices(CancellationToken cancellationToken);
        /// <summary>
        /// Lookup, existence check and delete all use the device name as the key.
        /// </summary>
        Task<Device> GetByName(string name, CancellationToken cancellationToken);
        Task<bool> ExistsByName(string name, CancellationToken cancellationToken);
        Task<Device> Create(Device device, CancellationToken cancellationToken);
        Task<Device> UpdateOrCreate(Device device, CancellationToken cancellationToken);
        Task<Device> DeleteByName(string name, CancellationToken cancellationToken);
    }
}
