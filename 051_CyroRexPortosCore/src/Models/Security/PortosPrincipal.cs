/*
 * A claims principal built around PortosIdentity that makes that identity the primary one and lets
 * the admin role satisfy every role check. Its static constructor installs SelectPrimaryIdentity
 * as ClaimsPrincipal's primary identity selector, which the Identity property relies on when it
 * casts the base identity to PortosIdentity. The static factories wrap the matching PortosIdentity
 * factories in a new principal.
 */
using CyroRex.Portos.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Security.Principal;
using System.Linq;

namespace CyroRex.Portos.Core.Models.Security
{
    /// <summary>
    /// <see cref="IPortosPrincipal"/> implementation.
    /// </summary>
    public class PortosPrincipal : ClaimsPrincipal, IPortosPrincipal
    {
        #region Constructor

        /// <summary>
        /// PrimaryIdentitySelector is static on ClaimsPrincipal, so once this type is initialized
        /// the selector applies to every ClaimsPrincipal in the process, not only to this class.
        /// </summary>
        static PortosPrincipal()
        {
            PrimaryIdentitySelector = SelectPrimaryIdentity;
        }

        public PortosPrincipal()
            : base()
        { }

        public PortosPrincipal(PortosIdentity identity)
            : base(identity)
        {
            if (identity is null)
                throw new ArgumentNullException(nameof(identity));
        }

        public PortosPrincipal(IEnumerable<PortosIdentity> identities)
            : base(identities)
        { }

        public PortosPrincipal(PortosPrincipal principal)
            : base(principal)
        { }

        #endregion

        #region IPrincipal members

        public new PortosIdentity Identity => (PortosIdentity)base.Identity;

        IPortosIdentity IPortosPrincipal.Identity => Identity;

        public bool IsAdmin => IPrincipalExtensions.IsAdmin(this);

        #endregion

        #region Private methods

        /// <summary>
        /// Returns the first PortosIdentity in order, else the first identity of any type, or null
        /// when there are none.
        /// </summary>
        private static ClaimsIdentity SelectPrimaryIdentity(IEnumerable<ClaimsIdentity> identities)
        {
            foreach (ClaimsIdentity identity in identities)
            {
                if (identity is PortosIdentity) return identity;
            }

            return identities.FirstOrDefault();
        }

        #endregion

        #region Base override

        /// <summary>
        /// A principal holding the admin role passes any role check; for example, an admin asked
        /// IsInRole for any role name gets true.
        /// </summary>
        public override bool IsInRole(string roleName)
        {
            return base.IsInRole(roleName) || base.IsInRole(RoleHelper.GetRoleName(Roles.Admin));
        }

        #endregion

        #region Static methods

        public static PortosPrincipal CreateAnonymous()
        {
            return new PortosPrincipal(PortosIdentity.CreateAnonymous());
        }

        internal static PortosPrincipal CreateSystemAdmin()
        {
            return new PortosPrincipal(PortosIdentity.CreateSystemAdmin());
        }

        internal static PortosPrincipal CreateVirtual(UserProfileContext profile)
        {
            return new PortosPrincipal(PortosIdentity.CreateVirtual(profile));
        }

        #endregion
    }
}
