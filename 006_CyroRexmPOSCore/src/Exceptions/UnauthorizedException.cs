using System;
using CyroRex.Common.Extensions;

using CyroRex.mPOS.Core.Helpers;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Exceptions
{
    /// <summary>
    /// Specified operation can not be executed because the current user does not have sufficient permissions.
    /// </summary>
    /// <seealso cref="SecurityException" />
    public class UnauthorizedException : SecurityException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnauthorizedException"/> class.
        /// </summary>
        public UnauthorizedException()
            : base(Messages.Unathorized) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnauthorizedException"/> class.
        /// </summary>
        public UnauthorizedException(Roles role)
            : this(GetMessage(role)) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnauthorizedException" /> class.
        /// </summary>
        /// <param name="requiredEnvironments">The required environments.</param>
        public UnauthorizedException(Envs requiredEnvironments)
            : this(GetMessage(requiredEnvironments)) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnauthorizedException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public UnauthorizedException(string message)
            : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnauthorizedException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The inner exception.</param>
        public UnauthorizedException(string message, Exception innerException)
            : base(message, innerException) { }

        /// <summary>
        /// Thrown when current user is not an owner or administrator.
        /// </summary>
        /// <returns>UnauthorizedException</returns>
        public static UnauthorizedException OwnerOrAdminRoleRequired()
        {
            // This is a factory with a fixed message, so callers throw it directly instead of
            // writing the message each time.
            return new UnauthorizedException(Messages.OwnerOrAdminRoleRequired);
        }

        /// <summary>
        /// The role is shown by its display name from RoleHelper rather than by its enum name.
        /// </summary>
        private static string GetMessage(Roles requiredRole)
        {
            var roleName = RoleHelper.GetRoleName(requiredRole);
            
            return Messages.InsufficientPermissionsFormat.FormatWith(roleName);
        }

        /// <summary>
        /// Envs can hold several flags, so every name is listed, joined with " | ". For example,
        /// two required environments read "A | B".
        /// </summary>
        private static string GetMessage(Envs requiredEnvironments)
        {
            var envs = EnvsHelper.GetEnvNames(requiredEnvironments);

            return Messages.RequiredEnvronmentFormat.FormatWith(String.Join(" | ", envs));
        }
    }
}
