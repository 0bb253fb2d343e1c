/*
 * Holds a device's role names as an observable list of strings and compares two lists as sets of
 * items, ignoring order, through one shared comparer that both equality and hashing use. The
 * constructors copy the given items into the collection, so later changes to the source list don't
 * reach it, and DeepClone relies on the same copy.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using CyroRex.Data;
using CyroRex.Collections.Comparers;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class DeviceRoles : ObservableCollection<string>, IDeviceRoles, IDeepCloneable<DeviceRoles>
	{
		#region Private Fields

		/// <summary>
		/// Built with order ignored, so {"a","b"} and {"b","a"} compare equal; it is static, so
		/// every instance compares the same way.
		/// </summary>
		private static readonly CollectionComparer<string> rolesComparer = new CollectionComparer<string>(CollectionOrderComparision.Irrespective);

		#endregion


		#region Constructors

		public DeviceRoles() : base()
		{

		}

		public DeviceRoles(IEnumerable<string> roles) : base(roles?.ToList())
		{

		}

		public DeviceRoles(IList<string> roles) : base(roles)
		{

		}

		#endregion


		#region IDeviceRoles Implementation

		public bool IsInRole(string roleName)
		{
			// Plain list lookup with the default string equality, so the match is case-sensitive.
			return Contains(roleName);
		}

		#endregion


		#region IEquatable Implementation

		public override bool Equals(object obj)
		{
			return Equals(obj as DeviceRoles);
		}

		public bool Equals(IEnumerable<string> other)
		{
			return rolesComparer.Equals(this, other);
		}

		public static bool operator ==(DeviceRoles item1, DeviceRoles item2)
		{
			if(ReferenceEquals(item1, item2)) {
				return true;
			}

			if(item1 is null || item2 is null) {
				return false;
			}

			return item1.Equals(item2);
		}

		public static bool operator !=(DeviceRoles item1, DeviceRoles item2)
		{
			return !(item1 == item2);
		}

		/// <summary>
		/// Hashes through the comparer Equals uses, so the same items in another order hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return rolesComparer.GetHashCode(this);
		}

		#endregion


		#region IDeepCloneable implementation

		public new DeviceRoles DeepClone()
		{
			return new DeviceRoles(Items);
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion
	}
}
