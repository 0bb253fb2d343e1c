using System;
using System.Collections.Generic;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.API.Infrastructure.Resources;
using CyroRex.mPOS.Core.Factories;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Services;
using CyroRex.Common.Extensions;
using CyroRex.Portos.API.Core.Models;


namespace CyroRex.mPOS.API.Infrastructure.Services
{
    /// <summary>
    ///     Authentication using user credentials.
    /// </summary>
    public sealed class CredentialsAuthenticationService : ICredentialsAuthenticationService
    {
        #region Private Read-Only Fields

        /// <summary>
        /// None of the injected dependencies are null-checked. A null one fails only when it is
        /// first used.
        /// </summary>
        private readonly IUserRepository users;
        private readonly IDeviceService devices;
        private readonly IUserProfileProvider userProfileProvider;
        /// <summary>
        /// This cache is never read or written by Authenticate.
        /// </summary>
        private readonly IDictionary<string, PortosPrincipal> principalCache;

        #endregion

        #region Constructors

        /// <summary>
        ///     Creates a <see cref="CredentialsAuthenticationService" /> instance using specified users repository.
        /// </summary>
        /// <param name="users">
        ///     The users repository.
        /// </param>
        /// <param name="devices">
        ///     The devices service.
        /// </param>
        /// <param name="userProfileProvider">The user profile provider.</param>
        public CredentialsAuthenticationService(IUserRepository users, IDeviceService devices,
            IUserProfileProvider userProfileProvider)
        {
            this.users = users;
            this.devices = devices;
            this.userProfileProvider = userProfileProvider;

            principalCache = new Dictionary<string, PortosPrincipal>();
        }

        #endregion

        /// <summary>
        ///     Authenticates the user.
        /// </summary>
        /// <param name="credentials">
        ///     The <see cref="UserCredentials" />.
        /// </param>
        /// <param name="cancellationToken">
        ///     The <see cref="CancellationToken" />.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///         <paramref name="credentials" /> is <see langword="null" />.
        ///     </para>
        /// </exception>
        /// <exception cref="AuthenticationException">
        ///     <para>
        ///         An authentication error ocurred.
        ///     </para>
        /// </exception>
        /// <returns>A <see cref="UserProfileContext" /> instance.</returns>
        public async Task<UserProfileContext> Authenticate(UserCredentials credentials, CancellationToken cancellationToken)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // A missing user, an inactive user and a wrong password all produce the same message.
            // The caller cannot tell which check failed.
            User user = await users.GetByUserName(credentials.UserName, cancellationToken);

            // The password is checked only for a user that exists and is active, because || stops
            // at the first true condition.
            if (user == null || !user.IsActive || !user.AuthenticatePassword(credentials.Password))
            {
                throw new AuthenticationException(Messages.AuthInvalid);
            }

            UserProfileContext userProfile;

            try
            {
                // Only an ArgumentException whose ParamName is "deviceName" becomes an
                // authentication failure. Any other exception from the provider passes through
                // unchanged.
                userProfile = await userProfileProvider.Get(user, credentials.DeviceName, cancellationToken);
            }
            catch (ArgumentException ex) when (ex.ParamName == "deviceName")
            {
                string message = Messages.AuthInvalidOnDeviceFormat.FormatWith(credentials.DeviceName);
                // The original exception is kept as the inner exception for diagnosis.
                throw new AuthenticationException(message, ex);
            }

            return userProfile;
        }
    }
}
