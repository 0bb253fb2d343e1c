/*
 * Empty, parameterless list of DeviceRole items built on DomainObjectList.
 */
namespace CyroRex.Portos.Core.Models
{
    public sealed class UserRoleList : DomainObjectList<DeviceRole>
    {
        public UserRoleList()
        { }
    }
}
