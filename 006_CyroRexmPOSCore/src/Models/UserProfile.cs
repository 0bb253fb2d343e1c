/*
 * Versioned snapshot of a user's profile, keyed by user name. Create copies the account state from
 * a User, including whether a password hash is set and the device list, and DeepClone copies the
 * profile again with its version carried over by SetVersionFrom. Equality compares every field and
 * treats the device arrays as unordered collections, and the hash mixes the same fields.
 */
using System;
using System.Linq;
using CyroRex.Collections.Comparers;
using CyroRex.Collections.Extensions;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.mPOS.Core.Extensions;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class UserProfile : VersionableModel, IDeepCloneable<UserProfile>, IModel<string>
	{
		public string UserName { get; set; }

		public bool IsActive { get; set; }

		public string Name { get; set; }

		/// <remarks>
		/// Final devices array is NOT ORDERED.
		/// </remarks>
		public UserDevice[] Devices { get; set; }

		public bool HasPassword { get; set; }

		public static UserProfile Create(User user)
		{
			if (user is null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			// HasPassword records only that IsNotNullNorEmpty holds for the hash; the hash itself
			// is not kept on the profile.
			var hasPassword = user.PasswordHash.IsNotNullNorEmpty();
			// ToArray gives the profile its own array, so later changes to the user's device
			// collection do not alter it; a null collection stays null.
			var devices = user.Devices
				?.ToArray();

			var result = new UserProfile
			{
				IsActive = user.IsActive,
				Name = user.Name,
				UserName = user.UserName,
				Devices = devices,
				HasPassword = hasPassword,
			};
			// The version is copied from the source user, so the profile carries the same version
			// as the record it came from.
			result.SetVersionFrom(user);

			return result;
		}

		public UserProfile DeepClone()
		{
			var userDevices = Devices
				?.ToArray();

			var result = new UserProfile
			{
				IsActive = IsActive,
				Name = Name,
				UserName = UserName,
				Devices = userDevices,
				HasPassword = HasPassword,
			};
			result.SetVersionFrom(this);

			return result;
		}

		#region Equality

		/// <summary>
		/// Order-irrespective, so devices [A, B] and [B, A] make two profiles equal, matching the
		/// remark that Devices is unordered.
		/// </summary>
		private static readonly CollectionComparer<UserDevice> userDevicesEqualityComparer = new CollectionComparer<UserDevice>(CollectionOrderComparision.Irrespective);

		public override bool Equals(object obj)
		{
			return Equals(obj as UserProfile);
		}

		public bool Equals(UserProfile other)
		{
			if (ReferenceEquals(this, other)) { return true; }

			return other is object &&
				   IsActive == other.IsActive &&
				   Name == other.Name &&
				   UserName == other.UserName &&
				   userDevicesEqualityComparer.Equals(Devices, other.Devices) &&
				   HasPassword == other.HasPassword;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				const int p = 16777619;
				var hash = (int)2166136261 * p;
				hash = (hash ^ IsActive.GetHashCode()) * p;
				hash = (hash ^ Name?.GetHashCode() ?? 0) * p;
				hash = (hash ^ UserName?.GetHashCode() ?? 0) * p;
				hash = (hash ^ (Devices == null ? 0 : userDevicesEqualityComparer.GetHashCode(Devices))) * p;
				hash = (hash ^ HasPassword.GetHashCode());
				return hash;
			}
		}

		public static bool operator ==(UserProfile item1, UserProfile item2)
		{
			if (ReferenceEquals(item1, item2)) { return true; }
			if (item1 is null || item2 is null) { return false; }

			return item1.Equals(item2);
		}

		public static bool operator !=(UserProfile item1, UserProfile item2)
		{
			return !(item1 == item2);
		}

		#endregion

		#region VersionableModel Implementation

		/// <summary>
		/// Both GetId forms return UserName, which serves as the id for versioning and for IModel.
		/// </summary>
		public override object GetId()
		{
			return UserName;
		}

		#endregion

		#region IDeepCloneable

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion

		#region IModel

		string IModel<string>.GetId()
		{
			return UserName;
		}

		#endregion
	}
}
