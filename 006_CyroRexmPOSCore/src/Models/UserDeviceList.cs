/*
 * Holds a user's devices as a domain list whose equality ignores order. Equals and GetHashCode
 * both use one shared collection comparer, so the same devices in any order count as equal and
 * hash alike. The list also deep-clones itself and looks up a device by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.Comparers;
using CyroRex.Data;
using CyroRex.Data.Extensions;
using CyroRex.mPOS.Core.Extensions;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class UserDeviceList : DomainObjectList<UserDevice>, IDeepCloneable<UserDeviceList>
	{
		/// <summary>
		/// Both Equals and GetHashCode use this comparer, so they agree and the order of devices
		/// never affects either.
		/// </summary>
		private static readonly CollectionComparer<UserDevice> userDevicesComparer =
			new CollectionComparer<UserDevice>(CollectionOrderComparision.Irrespective);

		public UserDeviceList()
		{
		}

		public UserDeviceList(IList<UserDevice> list)
			: base(list)
		{
		}

		public UserDeviceList DeepClone()
		{
			return new UserDeviceList(Items.DeepClone().ToList());
		}

		public UserDevice GetByNameOrDefault(string name)
		{
			// SingleOrDefault returns null when no device has the name and throws
			// InvalidOperationException when two or more share it, so device names are expected to
			// be unique.
			return this.SingleOrDefault(m => m.Name == name);
		}

		#region Equality

		public override bool Equals(object obj)
		{
			return Equals(obj as UserDeviceList);
		}

		public bool Equals(IEnumerable<UserDevice> other)
		{
			return userDevicesComparer.Equals(this, other);
		}

		public static bool operator ==(UserDeviceList item1, UserDeviceList item2)
		{
			if (ReferenceEquals(item1, item2)) { return true; }
			if (item1 is null || item2 is null) { return false; }

			return item1.Equals(item2);
		}

		public static bool operator !=(UserDeviceList item1, UserDeviceList item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			return userDevicesComparer.GetHashCode(this);
		}

		#endregion

		#region IDeepCloneable

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion
	}
}
