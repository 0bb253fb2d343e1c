using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.mPOS.API.Infrastructure.Models;
using CyroRex.mPOS.Core.Models.Security;


namespace CyroRex.mPOS.API.Infrastructure.Services
{
    /// <summary>
    ///     Context for creating a session.
    /// </summary>
    public sealed class CreateSessionContext
    {
        /// <summary>
        ///     Creates a <see cref="CreateSessionContext" /> instance with sepecified <paramref name="user" />.
        /// </summary>
        /// <param name="user">
        ///     The authenticated user.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///         <paramref name="user" /> is <see langword="null" />.
        ///     </para>
        /// </exception>
        public CreateSessionContext(PortosPrincipal user) : this(user, Enumerable.Empty<SessionRefreshToken>())
        {
        }

        /// <summary>
        ///     Creates a <see cref="CreateSessionContext" /> instance with sepecified <paramref name="user" /> and
        ///     <paramref name="refreshToken" />.
        /// </summary>
        /// <param name="user">
        ///     The authenticated user.
        /// </param>
        /// <param name="refreshToken">
        ///     The refresh token.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///         <paramref name="user" /> is <see langword="null" />.
        ///     </para>
        ///     <para>-or-</para>
        ///     <para>
        ///         <paramref name="refreshToken" /> is <see langword="null" />.
        ///     </para>
        /// </exception>
        public CreateSessionContext(PortosPrincipal user, SessionRefreshToken refreshToken)
            : this(user, new[] {refreshToken})
        {
            // This check runs only after the chained constructor has finished. A null token is
            // first wrapped in a one-element array, so the delegated null check cannot catch it.
            if (refreshToken == null)
            {
                throw new ArgumentNullException(nameof(refreshToken));
            }
        }

        /// <summary>
        ///     Creates a <see cref="CreateSessionContext" /> instance with sepecified <paramref name="user" /> and
        ///     <paramref name="refreshTokens" />.
        /// </summary>
        /// <param name="user">
        ///     The authenticated user.
        /// </param>
        /// <param name="refreshTokens">
        ///     The list of refresh tokens to be associated to the newly created session.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///         <paramref name="user" /> is <see langword="null" />.
        ///     </para>
        ///     <para>-or-</para>
        ///     <para>
        ///         <paramref name="refreshTokens" /> is <see langword="null" />.
        ///     </para>
        /// </exception>
        public CreateSessionContext(PortosPrincipal user, IEnumerable<SessionRefreshToken> refreshTokens)
        {
            // The user is checked before the tokens, so when both are null the exception names the
            // user.
            User = user ?? throw new ArgumentNullException(nameof(user));

            // The sequence is copied, so later changes to the source do not reach this context. A
            // lazy sequence is enumerated exactly once, here.
            List<SessionRefreshToken> tokens = refreshTokens?.ToList();

            if (tokens == null)
            {
                throw new ArgumentNullException(nameof(refreshTokens));
            }

            // The list stays mutable through IList, so tokens may be added after construction.
            RefreshTokens = tokens;
        }

        /// <summary>
        ///     The authenticated user.
        /// </summary>
        public PortosPrincipal User { get; }

        /// <summary>
        ///     Gets a list of refresh tokens to be associated with this session.
        /// </summary>
        public IList<SessionRefreshToken> RefreshTokens { get; }

        /// <summary>
        ///     The <see cref="DateTime" /> when the session started.
        /// </summary>
        public DateTime StartedAt { get; set; }

        /// <summary>
        ///     The <see cref="TimeSpan"/> the session will last.
        /// </summary>
        public TimeSpan TimeToLive { get; set; }
    }
}
