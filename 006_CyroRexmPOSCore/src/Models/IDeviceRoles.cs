/*
 * Enumerates a device's role names and answers whether one role name is among them.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System.Collections.Generic;

    public interface IDeviceRoles : IEnumerable<string>
    {
        bool IsInRole(string roleName);
    }
}
