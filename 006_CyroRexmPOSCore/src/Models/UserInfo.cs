/*
 * Immutable pair of display name and user name, built from any of four user-like sources through
 * the Create overloads. Each overload rejects null before copying Name and UserName. Equality, the
 * == operator and the hash all rest on these two strings, and DeepClone builds a new instance with
 * the same values.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CyroRex.Data;
using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class UserInfo : IDeepCloneable<UserInfo>
	{
		public UserInfo(string name, string userName)
		{
			this.Name = name;
			this.UserName = userName;
		}

		public string Name { get; }

		public string UserName { get; }

		/// <summary>
		/// The attribute keeps the analyzer from flagging this null check as always true or false;
		/// a null identity throws ArgumentNullException.
		/// </summary>
		[SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
		public static UserInfo Create(IPortosIdentity identity)
		{
			if (identity is null)
			{
				throw new ArgumentNullException(nameof(identity));
			}

			return new UserInfo(identity.Name, identity.UserName);
		}

		[SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
		public static UserInfo Create(User user)
		{
			if (user is null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			return new UserInfo(user.Name, user.UserName);
		}

		[SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
		public static UserInfo Create(UserProfile user)
		{
			if (user is null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			return new UserInfo(user.Name, user.UserName);
		}

		[SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
		public static UserInfo Create(UserInfoIdentity identity)
		{
			if (identity is null)
			{
				throw new ArgumentNullException(nameof(identity));
			}

			return new UserInfo(identity.Name, identity.UserName);
		}

		public UserInfo DeepClone()
		{
			return new UserInfo(Name, UserName);
		}

		#region IDeepCloneable

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion

		#region Equality

		public override bool Equals(object obj)
		{
			return Equals(obj as UserInfo);
		}

		/// <summary>
		/// A null other gives false, and both strings compare with ordinal string equality, so
		/// casing matters.
		/// </summary>
		public bool Equals(UserInfo other)
		{
			if (ReferenceEquals(this, other)) { return true; }

			return other is object &&
				   UserName == other.UserName &&
				   Name == other.Name;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				const int p = 16777619;
				var hash = (int)2166136261 * p;
				hash = (hash ^ Name?.GetHashCode() ?? 0) * p;
				hash = hash ^ UserName?.GetHashCode() ?? 0;
				return hash;
			}
		}

		/// <summary>
		/// The reference check comes first, so two nulls are equal and a single null is unequal;
		/// otherwise value equality decides.
		/// </summary>
		public static bool operator ==(UserInfo user1, UserInfo user2)
		{
			if (ReferenceEquals(user1, user2)) { return true; }
			if (user1 is null || user2 is null) { return false; }

			return user1.Equals(user2);
		}

		public static bool operator !=(UserInfo user1, UserInfo user2)
		{
			return !(user1 == user2);
		}

		#endregion

		/// <summary>
		/// For user name 'cashier1' and name 'Front desk' this yields UserName: 'cashier1', Name:
		/// 'Front desk'.
		/// </summary>
		public override string ToString()
		{
			return "UserName: '" + UserName + "', Name: '" + Name + "'";
		}
	}
}
