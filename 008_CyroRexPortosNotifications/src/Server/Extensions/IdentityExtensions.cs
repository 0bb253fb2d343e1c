#nullable disable

using System;
using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.Portos.Notifications.Server.Extensions
{
    /// <summary>
    /// Extension methods for PortosIdentity used by the notification server.
    /// </summary>
    public static class IdentityExtensions
    {
        /// <summary>
        /// Returns a string that represents a unique identifier for a user or application role, or <c>null</c>.
        /// Compared to mPOSCore extension method <see cref="UserIdentityExtensions.GetUserId"/> this method will
        /// not cause side effects.
        /// </summary>
        /// <param name="identity">The user identity object.</param>
        /// <returns>Returns a string that represents a unique identifier for a user or application role, or
        /// <c>null</c>.</returns>
        /// <exception cref="ArgumentException">If <paramref name="identity"/> is not authenticated.</exception>
        public static string GetUserId(this PortosIdentity identity)
        {
            // throws if is not authenticated
            identity.RequireAuthentication();

            // An unauthenticated identity never reaches this point, because RequireAuthentication
            // above throws first.
            var user = UserIdentity.Create(identity);
            return user.GetUserId();
        }
    }
}
