/*
 * Stores sessions and extends IRepository. A session can be found by id or by user name and device
 * name, and sessions can be listed per user or per device. Writes go through UpdateOrInsert.
 * Removal works by id, per device, or for all sessions.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.API.Infrastructure.Models;
using CyroRex.mPOS.Core.Interfaces.Repositories;

namespace CyroRex.mPOS.API.Infrastructure.Services
{
    public interface ISessionStorage : IRepository
    {
        Task<long> Count(CancellationToken cancellationToken);

        Task<Session[]> GetAll(CancellationToken cancellationToken);

        Task<Session> Get(string userName, string deviceName, CancellationToken cancellationToken);

        Task<Session> GetById(string sessionId, CancellationToken cancellationToken);

        Task<Session[]> GetAllByUserName(string userName, CancellationToken cancellationToken);

        Task<Session[]> GetAllByDeviceName(string deviceName, CancellationToken cancellationToken);

        Task<Session> UpdateOrInsert(Session session, CancellationToken cancellationToken);

        /// <summary>
        /// RemoveById returns a Session rather than a bool, unlike the manager's RemoveSession.
        /// </summary>
        Task<Session> RemoveById(string sessionId, CancellationToken cancellationToken);

        Task<bool> Contains(string sessionId, CancellationToken cancellationToken);

        Task RemoveAllByDevice(string deviceName, CancellationToken cancellationToken);

        Task RemoveAll(CancellationToken cancellationToken);
    }
}
