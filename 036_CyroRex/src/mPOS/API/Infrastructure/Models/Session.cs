using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Data;


namespace CyroRex.mPOS.API.Infrastructure.Models
{
    /// <summary>
    /// A session is identified by SessionId. The version is kept for IVersionableObject and is not
    /// part of equality.
    /// </summary>
    public sealed class Session : IModel<string>, IVersionableObject
    {
        #region Static Read-Only Fields

        /// <summary>
        ///     Gets the anonymous session instance.
        /// </summary>
        public static Session Anonymous { get; } = new Session(null, SessionIdentity.Anonymous);

        #endregion

        private uint version;

        /// <summary>
        /// Creates a <see cref="Session"/> instance.
        /// </summary>
        /// <remarks>
        /// The session will not have an ID, unless <see cref="SetSessionId"/> is called.
        /// </remarks>
        /// <param name="sessionId">
        /// The session identifier.
        /// </param>
        /// <param name="identity">
        /// The session associated <see cref="SessionIdentity"/>.
        /// </param>
        public Session(string sessionId, SessionIdentity identity)
            : this(sessionId, identity, Enumerable.Empty<SessionRefreshToken>())
        { }

        /// <summary>
        /// Creates a <see cref="Session"/> instance.
        /// </summary>
        /// <remarks>
        /// The session will not have an ID, unless <see cref="SetSessionId"/> is called.
        /// </remarks>
        /// <param name="sessionId">
        /// The session identifier.
        /// </param>
        /// <param name="identity">
        /// The session associated <see cref="SessionIdentity"/>.
        /// </param>
        /// <param name="refreshTokens">
        /// Contains a list of <see cref="SessionRefreshToken"/> associated with this session.
        /// </param>
        public Session(string sessionId, SessionIdentity identity, IEnumerable<SessionRefreshToken> refreshTokens)
            : this(sessionId, identity, DateTime.Now, refreshTokens)
        { }

        /// <summary>
        /// Creates a <see cref="Session"/> instance.
        /// </summary>
        /// <remarks>
        /// The session will not have an ID, unless <see cref="SetSessionId"/> is called.
        /// </remarks>
        /// <param name="sessionId">
        /// The session identifier.
        /// </param>
        /// <param name="identity">
        /// The session associated <see cref="SessionIdentity"/>.
        /// </param>
        /// <param name="startedAt">
        /// The <see cref="DateTime"/> when the session started.
        /// </param>
        /// <param name="refreshTokens">
        /// Contains a list of <see cref="SessionRefreshToken"/> associated with this session.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="refreshTokens"/> is <see langword="null" />.
        /// </exception>
        public Session(string sessionId, SessionIdentity identity, DateTime startedAt, IEnumerable<SessionRefreshToken> refreshTokens)
        {
            // The id and identity may both be null. Only the refresh tokens are checked for null.
            SessionId = sessionId;
            Identity = identity;
            StartedAt = startedAt;

            if (refreshTokens == null)
            {
                throw new ArgumentNullException(nameof(refreshTokens));
            }

            // The tokens are copied into a private list, so changes to the caller's sequence do
            // not affect the session.
            RefreshTokens = new List<SessionRefreshToken>(refreshTokens);
        }

        /// <summary>
        /// Gets a list of refresh tokens associated with this session.
        /// </summary>
        public IList<SessionRefreshToken> RefreshTokens { get; }

        /// <summary>
        /// The session identifier.
        /// </summary>
        public string SessionId { get; private set; }

        /// <summary>
        /// The <see cref="SessionIdentity"/> associated with this session.
        /// </summary>
        public SessionIdentity Identity { get; }

        /// <summary>
        /// Gets the <see cref="DateTime"/> when the session started.
        /// </summary>
        public DateTime? StartedAt { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="DateTime"/> when session will expire, or null to keep forever.
        /// </summary>
        public DateTime? ExpiresAt { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="DateTime"/> with the last query of the session.
        /// </summary>
        public DateTime? LastAccessAt { get; set; }

        /// <summary>
        /// Sets session id.
        /// </summary>
        /// <param name="id">
        /// The session identifier.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="id"/> is <see langword="null" />.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Session has already an id.
        /// </exception>
        public void SetSessionId(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                // An empty id also throws ArgumentNullException, not ArgumentException.
                throw new ArgumentNullException(nameof(id));
            }

            // The id can be assigned only once, and only when it was null. An empty id given to
            // the constructor still counts as set.
            if (SessionId != null)
            {
                throw new InvalidOperationException("Session already has an ID.");
            }

            SessionId = id;
        }

        /// <summary>
        /// Sets the session expiration time.
        /// </summary>
        /// <param name="value">
        /// The session life time.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// Session does not have an issue date associated.
        /// </exception>
        public void SetExpiration(TimeSpan value)
        {
            DateTime? startedAt = StartedAt;
            
            // StartedAt has a public setter, so it can be null even though every constructor sets
            // it.
            if (!startedAt.HasValue)
            {
                throw new InvalidOperationException("Session has not set issue date.");
            }

            // For example, a start at 10:00 plus 30 minutes expires at 10:30. A negative value
            // gives an expiry in the past.
            ExpiresAt = startedAt.Value.Add(value);
        }

        /// <summary>
        /// Gets a value indicating whether the current session is valid.
        /// </summary>
        public bool IsValid() => IsValid(DateTime.UtcNow);

        /// <summary>
        /// Gets a value indicating whether the current session is valid for specified <paramref name="now"/> time.
        /// </summary>
        /// <param name="now">
        /// The <see cref="DateTime"/> representing the current time.
        /// </param>
        public bool IsValid(DateTime now)
        {
            // With no ExpiresAt the session never expires. The comparison is strict, so at exactly
            // ExpiresAt the session is already invalid. This differs from refresh tokens, which
            // use <=.
            return !ExpiresAt.HasValue || ExpiresAt.Value.ToUniversalTime() > now.ToUniversalTime();
        }

        /// <summary>
        /// Attemps to find the specified <paramref name="refreshToken"/> in the list of refresh token associated with this session.
        /// </summary>
        /// <param name="refreshToken">
        /// The session refresh token to find.
        /// </param>
        /// <returns>A <see cref="SessionRefreshToken"/> or <see langword="null" />.</returns>
        public SessionRefreshToken FindRefreshToken(string refreshToken) => RefreshTokens.SingleOrDefault(i => i.Value == refreshToken);

        /// <summary>
        /// Removes the specified <paramref name="refreshToken"/> from the list of refresh tokens associated with this session.
        /// </summary>
        /// <remarks>
        /// If this session does not have an associated <paramref name="refreshToken"/>, then the operation is ignored.
        /// </remarks>
        /// <param name="refreshToken">
        /// The session refresh token to remove.
        /// </param>
        public void RemoveRefreshToken(string refreshToken)
        {
            SessionRefreshToken token = FindRefreshToken(refreshToken);

            if (token != null)
            {
                // Removes the matching instance. A duplicate value would already have thrown in
                // FindRefreshToken.
                RefreshTokens.Remove(token);
            }
        }

        /// <summary>
        /// Creates a <see cref="Session"/> instance for the authenticated user.
        /// </summary>
        /// <param name="sessionId">
        /// The session identifier.
        /// </param>
        /// <param name="identity">
        /// The authenticated identity.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="identity"/> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="identity"/> is not authenticated.
        /// </exception>
        /// <returns>A <see cref="Session"/> instance.</returns>
        public static Session Create(string sessionId, PortosIdentity identity)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            if (!identity.IsAuthenticated)
            {
                throw new ArgumentException("Unable to create session for non authenticated identity.", nameof(identity));
            }

            // IsAuthenticated has already been checked, so the authentication requirement inside
            // SessionIdentity.Create is met.
            var sessionIdentity = SessionIdentity.Create(identity);
            return new Session(sessionId, sessionIdentity);
        }

        uint IVersionableObject.GetVersion() => version;

        void IVersionableObject.SetVersion(uint version) => this.version = version;

        /// <summary>
        /// The same value as SessionId. It may be null for an anonymous session or one that has no
        /// id yet.
        /// </summary>
        public string GetId() => SessionId;

        object IModel.GetId() => SessionId;

    }
}
