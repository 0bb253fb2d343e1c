/*
 * Device storage contract keyed by name. It adds typed queries that return each kind of device as
 * its own array type.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Data.Querying;


namespace CyroRex.Portos.Core.Interfaces.Repositories
{
  public interface IDeviceRepository : IQueryableRepository<Device>
  {
    Task<Device[]> GetAll(CancellationToken cancellationToken);
    Task<IQueryResult<Device>> GetAll(
      DeviceQuery query,
      CancellationToken cancellationToken);
    Task<long> Count(CancellationToken cancellationToken);
    Task<long> Count(DeviceQueryFilter filter, CancellationToken cancellationToken);

    /// <summary>
    /// The four typed getters return CashRegisterDevice, PDADevice, BackOfficeDevice and ToolDevice
    /// arrays, so callers do not need to cast from Device.
    /// </summary>
    Task<CashRegisterDevice[]> GetCashRegisterDevices(CancellationToken cancellationToken);
    Task<PDADevice[]> GetPDADevices(CancellationToken cancellationToken);
    Task<BackOfficeDevice[]> GetBackOfficeDevices(CancellationToken cancellationToken);
    Task<ToolDevice[]> GetToolDevices(CancellationToken cancellationToken);

    /// <summary>
    /// Name is the key for lookup, the existence test and DeleteByName.
    /// </summary>
    Task<Device> GetByName(string name, CancellationToken cancellationToken);
    Task<bool> ExistsByName(string name, CancellationToken cancellationToken);
    
    Task<Device> Create(Device device, CancellationToken cancellationToken);
    Task<Device> UpdateOrCreate(Device device, CancellationToken cancellationToken);

    Task<Device> DeleteByName(string name, CancellationToken cancellationToken);
  }
}
