/*
 * A claims identity that carries a user's profile as claims and adds a stricter authentication
 * rule. The public Create methods turn a UserProfileContext into claims through CreateClaims, and
 * the overload with an authentication type checks that virtual profiles, and only those, use the
 * SYSTEM type; the internal factories take that path for virtual users and the system admin.
 * Profile values are read back from the claims through helper extensions, and IsAuthenticated
 * requires several of them to be present.
 */
using CyroRex.Portos.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Security.Claims;

namespace CyroRex.Portos.Core.Models.Security
{
    /// <summary>
    /// <see cref="IPortosIdentity"/> implementation.
    /// </summary>
    public class PortosIdentity : ClaimsIdentity, IPortosIdentity
    {
        #region Fields

        /// <summary>
        /// Serves both as the authentication type of virtual identities and, in IsAuthenticated, as
        /// the user name that must come without an Id.
        /// </summary>
        internal const string VirtualAuthenticationType = "SYSTEM";

        #endregion

        #region Constructor

        public PortosIdentity()
            : base()
        { }

        public PortosIdentity(string authenticationType)
            : base(authenticationType)
        { }

        public PortosIdentity(IEnumerable<Claim> claims)
            : base(claims)
        { }

        public PortosIdentity(IEnumerable<Claim> claims, string authenticationType)
            : base(claims, authenticationType)
        { }

        public PortosIdentity(ClaimsIdentity identity)
            : base(identity)
        { }

        #endregion

        #region Base override

        public override bool IsAuthenticated
        {
            get
            {
                // Beyond the base check, which needs an authentication type, user name, device
                // name and environment name must all be non-empty. Then one Id rule applies: a
                // user named exactly SYSTEM (ordinal, case-sensitive) must have no Id, any other
                // user must have one. For example, user SYSTEM with an Id fails, and any other
                // user without an Id fails.
                if (!base.IsAuthenticated) return false;

                bool result = !string.IsNullOrEmpty(UserName) &&
                    !string.IsNullOrEmpty(DeviceName) &&
                    !string.IsNullOrEmpty(DeviceEnvironmentName);

                if (!result) return false;

                if (StringComparer.Ordinal.Equals(UserName, VirtualAuthenticationType)) result &= string.IsNullOrEmpty(Id);
                else result &= !string.IsNullOrEmpty(Id);

                return result;
            }
        }

        #endregion

        #region IPortosIdentity members

        /// <summary>
        /// Each of these is looked up from the claims on every access; nothing is cached in this
        /// class.
        /// </summary>
        public IEnumerable<string> Roles => this.FindRoles();

        public string Id => this.FindId();

        public string UserName => this.FindUserName();

        public string FullName => this.FindFullName();

        public string DeviceName => this.FindDeviceName();

        public string FeatureName => this.FindFeatureName();

        public string DeviceEnvironmentName => this.FindDeviceEnvironmentName();

        public string DeviceDescription => this.FindDeviceDescription();

        #endregion

        #region Static methods

        /// <summary>
        /// No authentication type is passed, so the base reports this identity as unauthenticated
        /// even though it holds the profile's claims.
        /// </summary>
        public static PortosIdentity Create(UserProfileContext profile)
        {
            return new PortosIdentity(CreateClaims(profile));
        }

        /// <summary>
        /// Has no claims and no authentication type, so IsAuthenticated is false.
        /// </summary>
        public static PortosIdentity CreateAnonymous()
        {
            return new PortosIdentity();
        }

        public static PortosIdentity Create(UserProfileContext profile, string authenticationType)
        {
            if (profile is null) throw new ArgumentNullException(nameof(profile));

            // Virtual profiles must use SYSTEM and non-virtual ones must not, so Create(profile,
            // "SYSTEM") succeeds only for a virtual profile.
            if (profile.IsVirtual && authenticationType != VirtualAuthenticationType)
                throw new ArgumentException($"Invalid authentication type for virtual user.", nameof(authenticationType));

            if (!profile.IsVirtual && authenticationType == VirtualAuthenticationType)
                throw new ArgumentException("Invalid authentication type.");

            return new PortosIdentity(CreateClaims(profile), authenticationType);
        }

        internal static PortosIdentity CreateVirtual(UserProfileContext profile)
        {
            return Create(profile, VirtualAuthenticationType);
        }

        internal static PortosIdentity CreateSystemAdmin()
        {
            // Throws ArgumentException unless UserProfileContext.SystemAdmin is virtual, because
            // of the check in Create.
            return Create(UserProfileContext.SystemAdmin, VirtualAuthenticationType);
        }

        /// <summary>
        /// Claims are produced lazily, so the null check runs only once the sequence is enumerated,
        /// which the identity constructor does. Id, feature name and device description are left
        /// out when null; user name, full name, device name and environment name are always
        /// emitted, and each right becomes one role claim.
        /// </summary>
        private static IEnumerable<Claim> CreateClaims(UserProfileContext profile)
        {
            if (profile is null) throw new ArgumentNullException(nameof(profile));

            if (profile.Id != null)
            {
                yield return new Claim(ClaimTypes.NameIdentifier, profile.Id);
            }

            yield return new Claim(DefaultNameClaimType, profile.UserName);
            yield return new Claim("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/fullnameclaim", profile.Name);

            foreach (string right in profile.Rights)
            {
                yield return new Claim(DefaultRoleClaimType, right);
            }

            yield return new Claim("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicenameclaim", profile.Device.Name);

            if (profile.FeatureName != null)
            {
                yield return new Claim("http://www.schemas.cyrorex.sk/ws/2021/12/identity/claims/featurenameclaim", profile.FeatureName);
            }

            yield return new Claim("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/deviceenvironmentnameclaim", profile.Device.EnvName);

            if (profile.Device.Description != null)
            {
                yield return new Claim("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicedescriptionclaim", profile.Device.Description);
            }
        }

        #endregion
    }
}
