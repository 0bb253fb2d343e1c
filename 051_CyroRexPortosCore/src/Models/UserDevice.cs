/*
 * Models a user's assignment to a device as an immutable value, and a list of such values.
 * UserDevice is built from a DTO, a creation request, another UserDevice or a Device. Each
 * constructor copies the flags and strings and sets Roles and Preferences to read-only
 * collections. Equality uses ordinal strings and item comparers for those two collections.
 * UserDeviceList holds these devices and finds one by name. It compares and hashes its items
 * through a shared static collection comparer configured with Irrespective order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.Comparers;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.Data.Extensions;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Helpers;
using CyroRex.Portos.Core.Validators;
using CyroRex.Validation;

namespace CyroRex.Portos.Core.Models
{
	/// <summary>
	/// Immutable device assignment. Equality compares strings ordinally, and Roles and Preferences
	/// by their items in any order.
	/// </summary>
	public sealed class UserDevice : DomainObject, IDeepCloneable<UserDevice>, IEquatable<UserDevice>
	{
		/// <summary>
		/// Shared by every instance; only the Device constructor hands it to the base class.
		/// </summary>
		private static readonly UserDeviceValidator validator = new UserDeviceValidator();

		internal UserDevice(UserDeviceDto device)
		{
			if(device is null) throw new ArgumentNullException(nameof(device));

			IsActive = device.IsActive;
			EnvName = device.EnvName;
			Name = device.Name;
			Description = device.Description;
			Roles = device.Roles?.IfNotNull(roles => new ReadOnlyRoleNames(roles));
			Preferences = device.Preferences?.IfNotNull(preferences => new ReadOnlyDevicePreferences(preferences));
		}

		/// <summary>
		/// Unlike the other constructors, this one takes Roles and Preferences through their own
		/// DeepClone instead of wrapping them in new read-only collections.
		/// </summary>
		internal UserDevice(CreateUserDevice device)
		{
			if(device is null) throw new ArgumentNullException(nameof(device));
            
			IsActive = device.IsActive;
			EnvName = device.EnvName;
			Name = device.Name;
			Description = device.Description;
			Roles = device.Roles?.DeepClone();
			Preferences = device.Preferences?.DeepClone();
		}

		/// <summary>
		/// Copy constructor used by DeepClone; passes the source to the base class and builds new
		/// read-only wrapper instances for its Roles and Preferences.
		/// </summary>
		public UserDevice(UserDevice device) : base(device)
		{
			if(device is null) throw new ArgumentNullException(nameof(device));

			IsActive = device.IsActive;
			EnvName = device.EnvName;
			Name = device.Name;
			Description = device.Description;
			Roles = device.Roles?.IfNotNull(roles => new ReadOnlyRoleNames(roles));
			Preferences = device.Preferences?.IfNotNull(roles => new ReadOnlyDevicePreferences(roles));
		}

		public UserDevice(Device device) : base(validator)
		{
			if(device is null) throw new ArgumentNullException(nameof(device));

			IsActive = device.IsActive;
			EnvName = device.EnvName;
			Name = device.Name;
			Description = device.Description;
			Roles = device.Roles?.IfNotNull(roles => new ReadOnlyRoleNames(roles));
			Preferences = device.Preferences?.IfNotNull(roles => new ReadOnlyDevicePreferences(roles));
		}

		public bool IsActive { get; }
		public string EnvName { get; }
		public string Name { get; }
		public string Description { get; }
		public ReadOnlyRoleNames Roles { get; }
		public ReadOnlyDevicePreferences Preferences { get; }

		/// <summary>
		/// Maps the enum to its role name through RoleHelper, then defers to the string overload.
		/// </summary>
		public bool HasRole(Roles role) => this.HasRole(RoleHelper.GetRoleName(role));

		public bool HasRole(string roleName)
		{
			// A device with no Roles has no role, so this returns false instead of throwing.
			return this.Roles is not null && this.Roles.Contains(roleName);
		}

		public UserDevice DeepClone() => new(this);

		/// <summary>
		/// Hashes the same six members with the same comparers that Equals uses, so devices that
		/// compare equal also hash equal.
		/// </summary>
		public override int GetHashCode()
		{
			var hashCode = new HashCode();
			hashCode.Add(IsActive);
			hashCode.Add(EnvName, StringComparer.Ordinal);
			hashCode.Add(Name, StringComparer.Ordinal);
			hashCode.Add(Roles, RoleNames.ItemsComparer);
			hashCode.Add(Description, StringComparer.Ordinal);
			hashCode.Add(Preferences, DevicePreferences.ItemsComparer);
			return hashCode.ToHashCode();
		}

		public override bool Equals(object obj) => Equals(obj as UserDevice);
		public bool Equals(UserDevice other) => Equals(this, other);

		/// <summary>
		/// Two nulls or the same reference are equal, and a single null is not. Otherwise every
		/// member must match, with strings compared ordinally, so 'Admin' and 'admin' differ.
		/// </summary>
		public static bool Equals(UserDevice first, UserDevice second)
		{
			if(ReferenceEquals(first, second)) return true;
			if(first is null || second is null) return false;

			return
				first.IsActive == second.IsActive &&
				StringComparer.Ordinal.Equals(first.EnvName, second.EnvName) &&
				StringComparer.Ordinal.Equals(first.Name, second.Name) &&
				RoleNames.ItemsComparer.Equals(first.Roles, second.Roles) &&
				StringComparer.Ordinal.Equals(first.Description, second.Description) &&
				DevicePreferences.ItemsComparer.Equals(first.Preferences, second.Preferences);
		}

		public static bool operator ==(UserDevice first, UserDevice second) => Equals(first, second);
		public static bool operator !=(UserDevice first, UserDevice second) => !(first == second);
		object IDeepCloneable.DeepClone() => DeepClone();
	}

	public sealed class UserDeviceList : DomainObjectList<UserDevice>, IDeepCloneable<UserDeviceList>
	{
		
		public UserDeviceList()
		{
		}

		public UserDeviceList(IEnumerable<UserDevice> list) : base(list)
		{
		}

		public UserDeviceList DeepClone() => new(Items.DeepClone());

		/// <summary>
		/// Matches Name with ordinal string equality. Returns null when no device matches and
		/// throws InvalidOperationException when more than one does.
		/// </summary>
		public UserDevice FindByNameOrDefault(string name) => this.SingleOrDefault(m => m.Name == name);

		public override bool Equals(object obj) => Equals(obj as UserDeviceList);

		/// <summary>
		/// Delegates to the comparer configured with Irrespective order, so lists holding the same
		/// devices in a different order can compare equal.
		/// </summary>
		public bool Equals(IEnumerable<UserDevice> other) => userDevicesComparer.Equals(this, other);

		public static bool operator ==(UserDeviceList item1, UserDeviceList item2)
		{
			if(ReferenceEquals(item1, item2))
				return true;
			if(item1 is null || item2 is null)
				return false;
			return item1.Equals(item2);
		}

		public static bool operator !=(UserDeviceList item1, UserDeviceList item2) => !(item1 == item2);

		/// <summary>
		/// Uses the same comparer as Equals, so equal lists produce equal hashes.
		/// </summary>
		public override int GetHashCode() => userDevicesComparer.GetHashCode(this);
		object IDeepCloneable.DeepClone() => DeepClone();
		private static readonly CollectionComparer<UserDevice> userDevicesComparer = new(CollectionOrderComparision.Irrespective); 
	}
}
