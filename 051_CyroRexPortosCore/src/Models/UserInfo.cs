/*
 * Holds a user's name, user name and feature name as an immutable value. Create overloads copy
 * those three strings from an identity, a User, a UserProfile or a UserInfoIdentity. Equality,
 * hashing and ToString all cover the same three fields.
 */
using System;
using CyroRex.Data;
using CyroRex.Portos.Core.Models.Security;

namespace CyroRex.Portos.Core.Models
{
	public sealed class UserInfo : IDeepCloneable<UserInfo>
	{
		public UserInfo(
			string name,
			string userName,
			string featureName = null)
		{
			Name = name;
			UserName = userName;
			FeatureName = featureName;
		}

		public string Name { get; }
		public string UserName { get; }
		public string FeatureName { get; }

		/// <summary>
		/// Every overload throws ArgumentNullException on a null source. Here the identity's
		/// FullName becomes Name.
		/// </summary>
		public static UserInfo Create(IPortosIdentity identity)
		{
			if(identity is null) throw new ArgumentNullException(nameof(identity));
			return new UserInfo(
				identity.FullName,
				identity.UserName,
				identity.FeatureName);
		}

		public static UserInfo Create(User user)
		{
			if(user is null) throw new ArgumentNullException(nameof(user));
			return new UserInfo(
				user.Name,
				user.UserName,
				user.FeatureName);
		}

		public static UserInfo Create(UserProfile user)
		{
			if(user == null) throw new ArgumentNullException(nameof(user));
			return new UserInfo(
				user.Name,
				user.UserName,
				user.FeatureName);
		}

		public static UserInfo Create(UserInfoIdentity identity)
		{
			if(identity == null) throw new ArgumentNullException(nameof(identity));
			return new UserInfo(
				identity.Name,
				identity.UserName,
				identity.FeatureName);
		}

		/// <summary>
		/// All members are immutable strings, so the clone can hold the same references.
		/// </summary>
		public UserInfo DeepClone() => new(
			Name,
			UserName,
			FeatureName);

		object IDeepCloneable.DeepClone() => DeepClone();

		public override bool Equals(object obj) => Equals(obj as UserInfo);

		/// <summary>
		/// Compares the three strings with ==, which is ordinal and case-sensitive; a null field
		/// equals only null.
		/// </summary>
		public bool Equals(UserInfo other)
		{
			if(ReferenceEquals(this, other))
				return true;
			if(other is null)
				return false;
			return
				UserName == other.UserName &&
				FeatureName == other.FeatureName &&
				Name == other.Name;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				var hash = (int)2166136261;
				hash = ((hash * 16777619) ^ Name?.GetHashCode()) ?? 0;
				hash = ((hash * 16777619) ^ UserName?.GetHashCode()) ?? 0;
				hash = ((hash * 16777619) ^ FeatureName?.GetHashCode()) ?? 0;
				return hash;
			}
		}

		public static bool operator ==(UserInfo user1, UserInfo user2)
		{
			if(ReferenceEquals(user1, user2))
				return true;
			if(user1 is null || user2 is null)
				return false;
			return user1.Equals(user2);
		}

		public static bool operator !=(UserInfo user1, UserInfo user2) => !(user1 == user2);

		public override string ToString()
		{
			// Example: UserName 'jdoe', FeatureName null and Name 'J. Doe' print as UserName:
			// 'jdoe', FeatureName: '', Name: 'J. Doe', because null interpolates as empty.
			return $"UserName: '{UserName}', FeatureName: '{FeatureName}', Name: '{Name}'";
		}
	}
}
