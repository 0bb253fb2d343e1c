/*
 * Manages sessions keyed either by a session id or by a user name and device name pair. It covers
 * lookups, existence checks, creation, restoring and removal, either one at a time or all at once.
 * Lookups by user or by device return arrays, since one user or one device can appear in several
 * sessions.
 */
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.API.Infrastructure.Models;

namespace CyroRex.mPOS.API.Infrastructure.Services
{
    public interface ISessionManager
    {
        Task<Session> GetSessionById(string sessionId, CancellationToken cancellationToken);

        Task<Session> GetSession(string userName, string deviceName, CancellationToken cancellationToken);

        Task<Session[]> GetDeviceSessions(string deviceName, CancellationToken cancellationToken);

        Task<Session[]> GetUserSessions(string userName, CancellationToken cancellationToken);

        Task<Session[]> GetSessions(CancellationToken cancellationToken);

        Task<bool> HasSessionWithId(string sessionId, CancellationToken cancellationToken);

        Task<bool> HasSession(string userName, string deviceName, CancellationToken cancellationToken);

        /// <summary>
        /// This method and CreateSession both take a CreateSessionContext, and each returns the
        /// resulting Session.
        /// </summary>
        Task<Session> GetOrCreateSession(CreateSessionContext context, CancellationToken cancellationToken);

        Task<Session> CreateSession(CreateSessionContext context, CancellationToken cancellationToken);

        Task<Session> RestoreSession(string sessionId, CancellationToken cancellationToken);

        /// <summary>
        /// RemoveSession is overloaded by id or by user and device pair, and each overload reports
        /// its outcome as a bool.
        /// </summary>
        Task<bool> RemoveSession(string sessionId, CancellationToken cancellationToken);

        Task<bool> RemoveSession(string userName, string deviceName, CancellationToken cancellationToken);

        Task RemoveAllSessions(CancellationToken cancellationToken);
    }
}
