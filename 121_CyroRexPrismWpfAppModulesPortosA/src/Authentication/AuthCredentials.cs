/*
 * Holds a user name and a SecureString password as one disposable unit. Disposing it also disposes
 * the password, so the password belongs to this object once it has been passed in.
 */
using CyroRex.Common;
using System;
using System.Security;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication
{
    public sealed class AuthCredentials : Disposable
    {
        public AuthCredentials(string userName, SecureString password)
        {
            // Only the user name is checked. A null password is accepted, and that is why
            // DisposeManaged uses a null-conditional call.
            if (string.IsNullOrWhiteSpace(userName))
            {
                throw new ArgumentException($"'{nameof(userName)}' cannot be null or whitespace", nameof(userName));
            }

            UserName = userName;
            Password = password;
        }

        public string UserName { get; }
        public SecureString Password { get; }

        protected override void DisposeManaged()
        {
            Password?.Dispose();
        }
    }
}
