/*
 * An immutable value that names a user session by user name, feature name and device name, with
 * equality defined over exactly those three strings. Create takes them from an IPortosIdentity
 * after calling RequireAuthentication, and the copy constructor lets derived types start from
 * another instance.
 */
using System;

namespace CyroRex.Portos.Core.Models.Security
{
    /// <exception cref="ArgumentNullException">Thrown when given <paramref name="identity"/>
    /// is <see langword="null"/>.</exception>
    public class UserIdentity : IEquatable<UserIdentity>
    {
        #region Constructor

        public UserIdentity(UserIdentity identity)
        {
            if (identity is null)
                throw new ArgumentNullException(nameof(identity));

            UserName = identity.UserName;
            FeatureName = identity.FeatureName;
            DeviceName = identity.DeviceName;
        }

        public UserIdentity(string userName, string featureName, string deviceName)
        {
            UserName = userName;
            FeatureName = featureName;
            DeviceName = deviceName;
        }

        #endregion

        #region Public properties

        public string UserName { get; }

        public string FeatureName { get; }

        public string DeviceName { get; }

        #endregion

        #region Base override

        public override bool Equals(object obj) => Equals(obj as UserIdentity);

        /// <summary>
        /// Strings are compared with ==, which is ordinal and case-sensitive; two nulls count as
        /// equal, so two instances with all-null fields compare equal.
        /// </summary>
        public bool Equals(UserIdentity other)
        {
            if (ReferenceEquals(this, other)) return true;

            return !(other is null)
                && UserName == other.UserName
                && FeatureName == other.FeatureName
                && DeviceName == other.DeviceName;
        }

        public override int GetHashCode()
        {
            // Hashes the same three values Equals compares, so equal instances always get equal
            // hashes.
            return HashCode.Combine(UserName, FeatureName, DeviceName);
        }

        /// <summary>
        /// Handles null on either side before Equals, so null == null is true and null against an
        /// instance is false.
        /// </summary>
        public static bool operator ==(UserIdentity item1, UserIdentity item2)
        {
            if (ReferenceEquals(item1, item2)) return true;
            if (item1 is null || item2 is null) return false;

            return item1.Equals(item2);
        }

        public static bool operator !=(UserIdentity item1, UserIdentity item2)
        {
            return !(item1 == item2);
        }

        #endregion

        #region Static methods

        public static UserIdentity Create(IPortosIdentity identity)
        {
            if (identity is null) throw new ArgumentNullException(nameof(identity));
            // Values are copied only after RequireAuthentication returns.
            identity.RequireAuthentication();

            return new UserIdentity(identity.UserName, identity.FeatureName, identity.DeviceName);
        }

        #endregion
    }
}
