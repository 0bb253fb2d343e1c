/*
 * Represents a mutable, versioned user profile under the "users" resource name, built from a User
 * with the password hash reduced to a HasPassword flag. Create and DeepClone both copy the scalar
 * fields, build a new UserDeviceList and carry the version over with SetVersionFrom. Equals and
 * GetHashCode cover every field and compare devices through an order-ignoring collection comparer.
 */
using System;
using CyroRex.Collections.Comparers;
using CyroRex.Common.Extensions;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
	public sealed class UserProfile : VersionableResource, IDeepCloneable<UserProfile>
	{
		public UserProfile() : base("users")
		{
		}

		public string Id { get; set; }
		public bool IsActive { get; set; }
		public bool IsVirtual { get; set; }
		public string UserName { get; set; }
		public string Name { get; set; }
		public string FeatureName { get; set; }
		public UserDeviceList Devices { get; set; }
		public bool HasPassword { get; set; }

		public static UserProfile Create(User user)
		{
			if(user == null) throw new ArgumentNullException(nameof(user));

			// Only presence matters: a null or empty hash gives false, and any non-empty hash
			// gives true.
			var hasPassword = user.PasswordHash.IsNotNullNorEmpty();
			var devices = new UserDeviceList(user.Devices);
			var profile = new UserProfile {
				Id = user.Id,
				IsActive = user.IsActive,
				IsVirtual = user.IsVirtual,
				Name = user.Name,
				UserName = user.UserName,
				FeatureName = user.FeatureName,
				Devices = devices,
				HasPassword = hasPassword
			};
			// Runs after the object initializer so the source user's version is applied to the
			// finished profile.
			profile.SetVersionFrom(user);
			return profile;
		}

		public UserProfile DeepClone()
		{
			// Builds a new UserDeviceList from the current devices. The UserDevice items are
			// immutable, so they are not cloned one by one.
			var devices = new UserDeviceList(Devices);
			var clone = new UserProfile {
				Id = Id,
				IsActive = IsActive,
				IsVirtual = IsVirtual,
				Name = Name,
				UserName = UserName,
				FeatureName = FeatureName,
				Devices = devices,
				HasPassword = HasPassword
			};
			clone.SetVersionFrom(this);
			return clone;
		}

		public override bool Equals(object obj) => Equals(obj as UserProfile);

		public bool Equals(UserProfile other)
		{
			if(ReferenceEquals(this, other))
				return true;
			// A fresh comparer configured with Irrespective order is created on each call, so the
			// same devices in another order still match. Version state is not compared.
			var comparer = new CollectionComparer<UserDevice>(CollectionOrderComparision.Irrespective);
			return other != null &&
			        Id == other.Id &&
			        IsActive == other.IsActive &&
			        IsVirtual == other.IsVirtual &&
			        Name == other.Name &&
			        UserName == other.UserName &&
			        FeatureName == other.FeatureName &&
			        comparer.Equals(Devices, other.Devices) &&
			        HasPassword == other.HasPassword;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				var hash = (int)2166136261;
				hash = (hash * 16777619) ^ (Id?.GetHashCode() ?? 0);
				hash = (hash * 16777619) ^ IsActive.GetHashCode();
				hash = (hash * 16777619) ^ IsVirtual.GetHashCode();
				hash = ((hash * 16777619) ^ Name?.GetHashCode()) ?? 0;
				hash = ((hash * 16777619) ^ UserName?.GetHashCode()) ?? 0;
				hash = ((hash * 16777619) ^ FeatureName?.GetHashCode()) ?? 0;
				// Devices contributes through UserDeviceList.GetHashCode, which uses the same kind
				// of order-ignoring comparer as Equals here.
				hash = ((hash * 16777619) ^ Devices?.GetHashCode()) ?? 0;
				hash = (hash * 16777619) ^ HasPassword.GetHashCode();
				return hash;
			}
		}

		public static bool operator ==(UserProfile first, UserProfile second)
		{
			if(ReferenceEquals(first, second))
				return true;
			if(first is null || second is null)
				return false;
			return first.Equals(second);
		}

		public static bool operator !=(UserProfile first, UserProfile second) => !(first == second);

		/// <summary>
		/// Id serves as the resource identifier.
		/// </summary>
		public override string GetId() => Id;
		object IDeepCloneable.DeepClone() => DeepClone();
	}
}
