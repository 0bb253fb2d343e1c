/*
 * Manages login sessions on top of a session store. Each public operation runs under one async
 * mutex, so within this instance reads and multi-step updates never interleave. Public methods
 * take the semaphore and release it in finally. The private helpers never take it and must only
 * run while a caller holds it, because SemaphoreSlim is not reentrant and a nested wait would
 * block forever. Creating a session validates it and purges invalid sessions. For sale-environment
 * sessions it also replaces the device's earlier sessions and checks the licence device limit
 * before storing.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.API.Infrastructure.Models;
using CyroRex.mPOS.API.Infrastructure.Services;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models.Security;
using Session = CyroRex.mPOS.API.Infrastructure.Models.Session;

namespace CyroRex.Portos.API.Services
{
    internal sealed class SessionManager : ISessionManager
    {
        /// <summary>
        /// Passed to the id generator for every candidate id.
        /// </summary>
        private const byte SessionIdLength = 32;


        /// <summary>
        /// An initial count of 1 makes this a mutex that can be held across awaits. It has no
        /// maximum count, so a Release without a matching wait would let two callers in at once.
        /// </summary>
        private readonly SemaphoreSlim storageLock = new SemaphoreSlim(1);
        private readonly ISessionIdGenerator idGenerator;
        private readonly ISessionStorage sessionStorage;
        private readonly ILicenceManager licenceManager;


        public SessionManager(ISessionStorage sessionStorage, ISessionIdGenerator sessionIdGenerator, ILicenceManager licenceManager)
        {
            this.sessionStorage = sessionStorage ?? throw new ArgumentNullException(nameof(sessionStorage));
            idGenerator = sessionIdGenerator ?? throw new ArgumentNullException(nameof(sessionIdGenerator));
            this.licenceManager = licenceManager ?? throw new ArgumentNullException(nameof(licenceManager));
        }


        public async Task<Session[]> GetSessions(CancellationToken cancellationToken)
        {
            // The wait sits before try because a cancelled wait throws without acquiring. That way
            // the exception never reaches the finally, which would otherwise release a slot this
            // call does not hold.
            await storageLock.WaitAsync(cancellationToken);
            try
            {
                return await sessionStorage.GetAll(cancellationToken);
            }
            finally
            {
                storageLock.Release();
            }
        }

        public async Task<Session[]> GetDeviceSessions(string deviceName, CancellationToken cancellationToken)
        {
            await storageLock.WaitAsync(cancellationToken);
            try
            {
                return await sessionStorage.GetAllByDeviceName(deviceName, cancellationToken);
            }
            finally
            {
                storageLock.Release();
            }
        }

        public async Task<Session[]> GetUserSessions(string userName, CancellationToken cancellationToken)
        {
            await storageLock.WaitAsync(cancellationToken);
            try
            {
                return await sessionStorage.GetAllByUserName(userName, cancellationToken);
            }
            finally
            {
                storageLock.Release();
            }
        }

        public async Task<Session> GetSessionById(string sessionId, CancellationToken cancellationToken)
        {
            await storageLock.WaitAsync(cancellationToken);
            try
            {
                return await sessionStorage.GetById(sessionId, cancellationToken);
            }
            finally
            {
                storageLock.Release();
            }
        }

        public async Task<bool> HasSessionWithId(string sessionId, CancellationToken cancellationToken)
        {
            await storageLock.WaitAsync(cancellationToken);
            try
            {
                return await sessionStorage.Contains(sessionId, cancellationToken);
            }
            finally
            {
                storageLock.Release();
            }
        }

        public async Task<Session> GetSession(string userName, string deviceName, CancellationToken cancellationToken)
        {
            await storageLock.WaitAsync(cancellationToken);
            try
            {
                return await sessionStorage.Get(userName, deviceName, cancellationToken);
            }
            finally
            {
                storageLock.Release();
            }
        }

        /// <summary>
        /// Delegates to GetSession, which takes the lock itself, so this must not be called from
        /// inside a locked section. It returns true for any stored session, valid or not, because
        /// it makes no IsValid check.
        /// </summary>
        public async Task<bool> HasSession(string userName, string deviceName, CancellationToken cancellationToken)
        {
            var session = await GetSession(userName, deviceName, cancellationToken);
            return session != null;
        }

        public async Task<bool> RemoveSession(string sessionId, CancellationToken cancellationToken)
        {
            await storageLock.WaitAsync(cancellationToken);
            try
            {
                var session = await sessionStorage.RemoveById(sessionId, cancellationToken);
                // A null result from RemoveById is reported as false, meaning no session was
                // removed.
                return session != null;
            }
            finally
            {
                storageLock.Release();
            }
        }

        public async Task<bool> RemoveSession(string userName, string deviceName, CancellationToken cancellationToken)
        {
            await storageLock.WaitAsync(cancellationToken);
            try
            {
                // Lookup and removal share one lock hold, so no other operation here can replace
                // the session between finding it and deleting it by id.
                var session = await sessionStorage.Get(userName, deviceName, cancellationToken);
                if (session != null)
                {
                    session = await sessionStorage.RemoveById(session.GetId(), cancellationToken);
                }

                return session != null;
            }
            finally
            {
                storageLock.Release();
            }
        }

        public async Task RemoveAllSessions(CancellationToken cancellationToken)
        {
            await storageLock.WaitAsync(cancellationToken);
            try
            {
                await sessionStorage.RemoveAll(cancellationToken);
            }
            finally
            {
                storageLock.Release();
            }
        }

        public async Task<Session> RestoreSession(string sessionId, CancellationToken cancellationToken)
        {
            // Null or empty ids are rejected before the lock is taken.
            if (string.IsNullOrEmpty(sessionId)) throw new ArgumentException(mPOS.Core.Resources.ValidationMessages.NotEmpty, nameof(sessionId));

            await storageLock.WaitAsync(cancellationToken);
            try
            {
                var session = await sessionStorage.GetById(sessionId, cancellationToken);
                if (session == null)
                {
                    string message = $"Session '{sessionId}' does not exist.";
                    throw new InvalidOperationException(message);
                }

                bool isValid = session.IsValid();
                if (!isValid)
                {
                    // An invalid session is deleted before the exception is thrown, so restoring
                    // the same id again fails with the does-not-exist message instead.
                    await sessionStorage.RemoveById(sessionId, cancellationToken);

                    string message = $"Session '{sessionId}' is no longer valid.";
                    throw new InvalidOperationException(message);
                }

                // Uses local time, not UTC. The updated timestamp is written back, and the caller
                // receives the copy returned by UpdateOrInsert.
                session.LastAccessAt = DateTime.Now;
                session = await sessionStorage.UpdateOrInsert(session, cancellationToken);
                return session;
            }
            finally
            {
                storageLock.Release();
            }
        }

        public async Task<Session> CreateSession(CreateSessionContext context, CancellationToken cancellationToken)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));


            await storageLock.WaitAsync(cancellationToken);
            try
            {
                return await AddSession(context, cancellationToken);
            }
            finally
            {
                storageLock.Release();
            }
        }

        public async Task<Session> GetOrCreateSession(CreateSessionContext context, CancellationToken cancellationToken)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));


            await storageLock.WaitAsync(cancellationToken);
            try
            {
                var principal = context.User;
                principal.RequireAuthentication();

                var identity = principal.Identity;
                // An existing valid session for the same user and device is reused. An invalid one
                // is deleted by the helper, and a new session is created within the same lock
                // hold.
                var session = await GetValidSessionOrDefault(identity.UserName, identity.DeviceName, cancellationToken);
                if (session == null) session = await AddSession(context, cancellationToken);

                return session;
            }
            finally
            {
                storageLock.Release();
            }
        }


        /// <summary>
        /// Runs without taking the lock; call it only while holding storageLock.
        /// </summary>
        private async Task<Session> GetValidSessionOrDefault(string userName, string deviceName, CancellationToken cancellationToken)
        {
            var session = await sessionStorage.Get(userName, deviceName, cancellationToken);
            if (session != null)
            {
                bool isValid = session.IsValid();
                if (!isValid)
                {
                    await sessionStorage.RemoveById(session.SessionId, cancellationToken);
                    session = null;
                }
            }

            return session;
        }

        /// <summary>
        /// The order of steps matters. The session is built and validated before any change to the
        /// store, so an invalid session throws with nothing removed. Invalid sessions are purged
        /// next. For sale sessions, the device's own sessions are removed before the licence check,
        /// so a device logging in again does not count against the limit.
        /// </summary>
        private async Task<Session> AddSession(CreateSessionContext context, CancellationToken cancellationToken)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            var principal = context.User;
            principal.RequireAuthentication();
            var identity = principal.Identity;


            var sessionId = await GenerateUniqueSessionId(cancellationToken);

            var sessionIdentity = SessionIdentity.Create(identity);
            var session = new Session(sessionId, sessionIdentity, context.StartedAt, context.RefreshTokens);
            session.SetExpiration(context.TimeToLive);

            bool isValid = session.IsValid();
            if (!isValid)
            {
                string message = "Attempt to add invalid session";
                throw new InvalidOperationException(message);
            }

            // Runs for every new session, sale or not, and removes every stored session that fails
            // IsValid.
            await RemoveInvalidSessions(cancellationToken);

            bool isInSaleEnvironment = session.Identity.IsInSaleEnvironment();
            if (isInSaleEnvironment)
            {
                // sessions with the same device name are not allowed /refresh sale
                var deviceName = session.Identity.DeviceName;
                // If the licence check below throws, these removals have already happened and the
                // new session is not stored.
                await sessionStorage.RemoveAllByDevice(deviceName, cancellationToken);
                await EnsureLicenceTreshold(cancellationToken);
            }

            // The instance returned by the store is handed back, not the one built locally.
            session = await sessionStorage.UpdateOrInsert(session, cancellationToken);
            return session;
        }

        /// <summary>
        /// Draws candidates until the store does not contain one, at the cost of one Contains query
        /// per loop. The check and the later insert are free of races only because the caller holds
        /// storageLock.
        /// </summary>
        private async Task<string> GenerateUniqueSessionId(CancellationToken cancellationToken)
        {
            string sessionId;
            do
            {
                sessionId = idGenerator.GenerateId(SessionIdLength);
            } while (await sessionStorage.Contains(sessionId, cancellationToken));

            return sessionId;
        }

        private async Task RemoveInvalidSessions(CancellationToken cancellationToken)
        {
            var sessions = await sessionStorage.GetAll(cancellationToken);
            var sessionsToRemove = sessions.Where(i => !i.IsValid());
            foreach (var session in sessionsToRemove) await sessionStorage.RemoveById(session.SessionId, cancellationToken);
        }

        private async Task EnsureLicenceTreshold(CancellationToken cancellationToken)
        {
            var licence = await licenceManager.GetLicence(cancellationToken);
            byte maxDevicesCount = licence.MaxDevicesCount;
            var sessions = await sessionStorage.GetAll(cancellationToken);
            // Counts the valid sale sessions left after this device's sessions were removed; a
            // count equal to the limit already fails. Example: with MaxDevicesCount 2 and valid
            // sale sessions on devices A and B, a new login on A removes A's session, counts 1 and
            // succeeds, while a login on C counts 2 and throws. A limit of 0 rejects every sale
            // session.
            var activeSaleSessions = sessions.Where(s => s.IsValid() && s.Identity.IsInSaleEnvironment());
            var activeSaleSessionsCount = activeSaleSessions.Count();
            if (activeSaleSessionsCount >= maxDevicesCount)
            {
                string message = string.Format(global::mPOS.API.Bundle.Messages.ApiErrorMessages.MaxSessionsReachedFormat, maxDevicesCount);
                throw new InvalidOperationException(message);
            }
        }
    }
}
