using System;
using CyroRex.mPOS.Core.Models;


namespace CyroRex.mPOS.API.Infrastructure.Models
{
    /// <summary>
    /// Represents a user credentials authentication result.
    /// </summary>
    public sealed class CredentialsAuthenticationResult
    {
        /// <summary>
        /// Creates a <see cref="CredentialsAuthenticationResult"/> instance with specified <paramref name="session"/>.
        /// </summary>
        /// <param name="userProfile">
        /// The authenticated user with profile information.
        /// </param>
        /// <param name="session">
        /// The session associated with the authentication.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///         <paramref name="userProfile"/> is <see langword="null"/>.
        ///     </para>
        ///     <para>-or-</para>
        ///     <para>
        ///         <paramref name="session"/> is <see langword="null"/>.
        ///     </para>
        /// </exception>
        public CredentialsAuthenticationResult(UserProfileContext userProfile, Session session)
        {
            // The user is checked before the session, so when both are null the exception names
            // the user.
            User = userProfile ?? throw new ArgumentNullException(nameof(userProfile));
            Session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <summary>
        /// Gets the current user.
        /// </summary>
        public UserProfileContext User { get; }

        /// <summary>
        /// Gets associated session.
        /// </summary>
        public Session Session { get; }
    }
}
