/*
 * Immutable context for a signed-in user on one device, holding the user's names, the rights
 * granted through the device's roles and a read-only view of that device. Create resolves the
 * device's role names against a role table through MapRoles and wraps the device. The copy
 * constructor rebuilds a context from any IUserProfileContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.Common.Extensions;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class UserProfileContext : IUserProfileContext
	{
		public UserProfileContext(IUserProfileContext context)
		{
			if (context is null)
				throw new ArgumentNullException(nameof(context));

			// This constructor accepts null rights and passes the device through IfNotNull, unlike
			// the four-argument constructor, which rejects both.
			var rights = context.Rights?.ToArray();
			var device = context.Device.IfNotNull(x => new UserProfileContextDevice(x));

			this.Name = context.Name;
			this.UserName = context.UserName;
			this.Rights = rights;
			this.Device = device;
		}

		public UserProfileContext(string name, string userName, IEnumerable<string> rights, UserProfileContextDevice device)
		{
			if (rights is null)
			{
				throw new ArgumentNullException(nameof(rights));
			}

			this.Name = name;
			this.UserName = userName;
			this.Rights = rights?.ToReadOnlyCollection();
			this.Device = device ?? throw new ArgumentNullException(nameof(device));
		}

		public string Name { get; }

		public string UserName { get; }

		public IEnumerable<string> Rights { get; }

		public UserProfileContextDevice Device { get; }

		/// <summary>
		/// A role name found in roles expands to that role's rights, and an unknown name is added
		/// as a right itself. For example, Cashier{Sell, Refund} and Manager{Refund, Void} give
		/// Sell, Refund and Void; the HashSet drops the duplicate and leaves the array order
		/// undefined.
		/// </summary>
		private static string[] MapRoles(IEnumerable<string> roleNames, IEnumerable<Role> roles)
		{
			var result = new HashSet<string>();

			foreach (var roleName in roleNames)
			{
				var role = roles.FirstOrDefault(r => r.Name == roleName);
				if (role is object)
				{
					role.Rights.ForEach(r => result.Add(r));
				}
				else
				{
					result.Add(roleName);
				}
			}

			return result.ToArray();
		}

		public static UserProfileContext Create(User user, Device device, Role[] roles)
		{
			if (user is null)
				throw new ArgumentNullException(nameof(user));

			if (device is null)
				throw new ArgumentNullException(nameof(device));

			// The rights come from the device's roles, not from the user.
			var rights = MapRoles(device.Roles, roles);
			var userDevice = UserProfileContextDevice.Create(device);

			return new UserProfileContext(user.Name, user.UserName, rights, userDevice);
		}

		#region IUserProfileContext

		IUserProfileContextDevice IUserProfileContext.Device => Device;

		#endregion
	}
}
