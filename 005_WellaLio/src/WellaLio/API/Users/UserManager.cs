using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;

namespace WellaLio.API.Users
{
    /// <summary>
    /// Checks a user's credentials against the stored password hashes.
    /// </summary>
    public sealed class UserManager
    {
        private readonly IUserStore _store;
        private readonly PasswordHasher<User> _passwordHasher;

        public UserManager(IUserStore store, PasswordHasher<User> passwordHasher)
        {
            _store = store ?? throw new ArgumentNullException(nameof(store));
            _passwordHasher = passwordHasher ?? throw new ArgumentNullException(nameof(passwordHasher));
        }

        /// <summary>
        /// The user when the name is known and the password matches its hash; otherwise null.
        /// </summary>
        public async Task<User?> FindByCredentialsAsync(string userName, string password, CancellationToken cancellationToken = default)
        {
            var user = await _store.FindByUserNameAsync(userName, cancellationToken).ConfigureAwait(false);
            if (user?.PasswordHash is null || password is null)
                return null;

            var result = _passwordHasher.VerifyHashedPassword(user, user.PasswordHash, password);
            return result == PasswordVerificationResult.Failed ? null : user;
        }

        public string HashPassword(string userName, string password) =>
            _passwordHasher.HashPassword(new User(userName, null!), password);
    }
}
