/*
 * Holds a user name and device name pair with value equality, created from an authenticated
 * identity. UserInfoIdentity adds a display name but inherits the equality, so the name plays no
 * part in comparisons.
 */
using System;

namespace CyroRex.mPOS.Core.Models.Security
{
    public class UserIdentity : IEquatable<UserIdentity>
    {
        #region Ctors

        public UserIdentity(string userName, string deviceName)
        {
            this.UserName = userName;
            this.DeviceName = deviceName;
        }

        #endregion
        
        #region Properties
        
        public string UserName { get; }
        
        public string DeviceName { get; }

        #endregion
        
        #region Equality members
        
        #region Overrides of Object
        
        /// <summary>
        /// Uses as rather than an exact type test, so a UserIdentity and a UserInfoIdentity with
        /// the same user and device names compare equal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as UserIdentity);

        public bool Equals(UserIdentity other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Both names are compared ordinally with ==, so two null user names count as equal.
            return other != null
                   && this.UserName == other.UserName
                   && this.DeviceName == other.DeviceName;
        }

        /// <summary>
        /// Combines the two names from a fixed seed and multiplier. The arithmetic is unchecked, so
        /// overflow wraps instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = (int) 2166136261;

                hash = hash * 16777619 ^ this.UserName?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ this.DeviceName?.GetHashCode() ?? 0;

                return hash;
            }
        }

        #endregion
        
        #region Operators

        public static bool operator ==(UserIdentity item1, UserIdentity item2)
        {
            // The reference test covers two nulls first, which are equal; exactly one null is
            // unequal.
            if (ReferenceEquals(item1, item2))
            {
                return true;
            }

            if (item1 is null || item2 is null)
            {
                return false;
            }

            return item1.Equals(item2);
        }

        public static bool operator !=(UserIdentity item1, UserIdentity item2)
        {
            return !(item1 == item2);
        }

        #endregion
        #endregion
        
        #region Static methods

        public static UserIdentity Create(IPortosIdentity identity)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            // Throws UnauthenticatedException when the identity is not authenticated.
            identity.RequireAuthentication();

            return new UserIdentity(identity.UserName, identity.DeviceName);
        }

        #endregion

    }

    public class UserInfoIdentity : UserIdentity
    {
        #region Ctors
        
        public UserInfoIdentity(string name, string userName, string deviceName)
            : base(userName, deviceName)
        {
            this.Name = name;
        }

        #endregion
        
        #region Properties
        
        public string Name { get; }

        #endregion
        
        #region Static methods
        
        public new static UserInfoIdentity Create(IPortosIdentity identity)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }
            
            // Unlike the base Create, an unauthenticated identity raises ArgumentException here
            // rather than UnauthenticatedException.
            if (!identity.IsAuthenticated)
            {
                throw new ArgumentException("Identity is not authenticated.", nameof(identity));
            }

            return new UserInfoIdentity(identity.Name, identity.UserName, identity.DeviceName);
        }

        #endregion
    }
}
