/*
 * Domain list of device roles with only a parameterless constructor.
 */
namespace CyroRex.mPOS.Core.Models
{
	public sealed class UserRoleList : DomainObjectList<DeviceRole>
	{
		public UserRoleList()
		{
		}
	}
}
