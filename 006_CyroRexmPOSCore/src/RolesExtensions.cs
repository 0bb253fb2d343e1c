using CyroRex.mPOS.Core.Helpers;

namespace CyroRex.mPOS.Core
{
    /// <summary>
    /// Extension methods for the <see cref="Roles"/> enumeration.
    /// </summary>
    public static class RolesExtensions
    {
        /// <summary>
        /// Gets the name of the role.
        /// </summary>
        /// <param name="role">The role.</param>
        public static string GetRoleName(this Roles role)
        {
            // Delegates to RoleHelper, so this extension and direct RoleHelper calls give the same
            // names.
            return RoleHelper.GetRoleName(role);
        }
    }
}
