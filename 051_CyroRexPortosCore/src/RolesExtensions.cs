/*
 * Exposes RoleHelper.GetRoleName as an extension method on Roles values.
 */
using CyroRex.Portos.Core.Helpers;

namespace CyroRex.Portos.Core;

public static class RolesExtensions
{
    public static string GetRoleName(this Roles role)
    {
        return RoleHelper.GetRoleName(role);
    }
}
