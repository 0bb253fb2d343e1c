/*
 * Adds a display name to UserIdentity and supports deep cloning. Create takes the name from the
 * identity's FullName. Equals and GetHashCode are inherited, so Name takes no part in equality:
 * two instances differing only in Name compare equal.
 */
using CyroRex.Data;
using System;

namespace CyroRex.Portos.Core.Models.Security
{
    public class UserInfoIdentity : UserIdentity, IDeepCloneable<UserInfoIdentity>
    {
        #region Constructor

        /// <summary>
        /// A null identity is rejected by the base constructor, which runs first, before Name is
        /// read.
        /// </summary>
        public UserInfoIdentity(UserInfoIdentity identity)
            : base(identity)
        {
            Name = identity.Name;
        }

        public UserInfoIdentity(string name, string userName, string featureName, string deviceName)
            : base(userName, featureName, deviceName)
        {
            Name = name;
        }

        #endregion

        #region Public properties

        public string Name { get; }

        #endregion

        #region Static methods

        public static UserInfoIdentity Create(IPortosIdentity identity)
        {
            if (identity is null) throw new ArgumentNullException(nameof(identity));
            // Authentication is checked here through IsAuthenticated, throwing ArgumentException
            // when it is false.
            if (!identity.IsAuthenticated)
                throw new ArgumentException("Identity is not authenticated.", nameof(identity));

            return new UserInfoIdentity(
                identity.FullName, identity.UserName, identity.FeatureName, identity.DeviceName);
        }

        #endregion

        #region IDeepCloneable members

        public UserInfoIdentity DeepClone()
        {
            // All four values are strings, so the copy constructor yields an independent copy.
            return new UserInfoIdentity(this);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        #endregion
    }
}
