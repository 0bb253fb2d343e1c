/*
 * Declares per-user operations on devices: listing as a query or an array, paged querying,
 * counting, and lookup, creation, upsert and deletion keyed by device name. The acting
 * PortosPrincipal is the first argument of every member.
 */
namespace CyroRex.mPOS.Core.Services
{
    using CyroRex.Data;
    using JetBrains.Annotations;
    using CyroRex.Data.Querying;
    using CyroRex.Validation;
    using CyroRex.mPOS.Core.Interfaces.Repositories.Queries;
    using CyroRex.mPOS.Core.Models;
    using CyroRex.mPOS.Core.Models.Queries;
    using CyroRex.mPOS.Core.Models.Security;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IDeviceService
    {
        /// <summary>
        /// Returns an IQueryable and takes no cancellation token; the query is deferred until it is
        /// enumerated.
        /// </summary>
        IQueryable<Device> GetAll(
            [NotNull] PortosPrincipal user);

        Task<Device[]> GetAll(
            [NotNull] PortosPrincipal user,
            CancellationToken cancellationToken);

        Task<IQueryResult<Device>> GetAll(
            [NotNull] PortosPrincipal user,
            [NotNull] DeviceQuery query,
            CancellationToken cancellationToken);

        Task<long> Count(
            [NotNull] PortosPrincipal user,
            CancellationToken cancellationToken);

        Task<long> Count(
            [NotNull] PortosPrincipal user,
            [NotNull] DeviceQueryFilter filter,
            CancellationToken cancellationToken);

        /// <summary>
        /// Devices are keyed by name, matching the Name member of IDevice and the device name claim
        /// type.
        /// </summary>
        Task<Device> GetByName(
            [NotNull] PortosPrincipal user,
            [NotNull] string deviceName,
            CancellationToken cancellationToken);

        Task<Device> Create(
            [NotNull] PortosPrincipal user,
            [NotNull] Device device,
            CancellationToken cancellationToken);

        /// <summary>
        /// Takes a whole Device; the NotNull annotations aid static analysis only and do no check
        /// at run time.
        /// </summary>
        Task<Device> UpdateOrCreate(
            [NotNull] PortosPrincipal user,
            [NotNull] Device device,
            CancellationToken cancellationToken);

        Task<Device> DeleteByName(
            [NotNull] PortosPrincipal user,
            [NotNull] string deviceName,
            CancellationToken cancellationToken);
    }
}
