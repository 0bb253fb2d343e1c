/*
 * Defines device storage in which each call takes the acting PortosPrincipal and each device is
 * addressed by its name string. Reads come as a composable IQueryable, a loaded array or a
 * DeviceQuery result; Count returns long, optionally filtered by DeviceQueryFilter.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Services
{
    public interface IDeviceService
    {
        IQueryable<Device> GetAll(PortosPrincipal user);
        
        Task<Device[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken);
        
        Task<IQueryResult<Device>> GetAll(PortosPrincipal user, DeviceQuery query, CancellationToken cancellationToken);
        
        Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken);
        
        Task<long> Count(PortosPrincipal user, DeviceQueryFilter filter, CancellationToken cancellationToken);
        
        /// <summary>
        /// The device name is the key shared with DeleteByName.
        /// </summary>
        Task<Device> GetByName(PortosPrincipal user, String deviceName, CancellationToken cancellationToken);

        Task<Device> Create(PortosPrincipal user, Device device, CancellationToken cancellationToken);

        Task<Device> UpdateOrCreate(PortosPrincipal user, Device device, CancellationToken cancellationToken);

        Task<Device> DeleteByName(PortosPrincipal user, String deviceName, CancellationToken cancellationToken);
    }
}
