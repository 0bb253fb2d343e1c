/*
 * Specialises ClaimsPrincipal so that its primary identity is a PortosIdentity whenever one is
 * present, and so that holding the Admin role satisfies any role check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using CyroRex.mPOS.Core.Helpers;

namespace CyroRex.mPOS.Core.Models.Security
{
    public class PortosPrincipal : ClaimsPrincipal, IPortosPrincipal
    {
        #region Ctors
        
        static PortosPrincipal()
        {
            // PrimaryIdentitySelector is static on ClaimsPrincipal. Once this type is initialised,
            // the selector applies to every ClaimsPrincipal in the process, not only to this
            // class.
            PrimaryIdentitySelector = SelectPrimaryIdentity;
        }

        public PortosPrincipal()
        {
        }

        public PortosPrincipal(PortosIdentity identity) : base(identity)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }
        }

        public PortosPrincipal(IEnumerable<PortosIdentity> identities) : base(identities)
        {
        }

        public PortosPrincipal(PortosPrincipal principal) : base(principal)
        {
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// The cast throws InvalidCastException when the primary identity is some other
        /// ClaimsIdentity. A null primary identity passes through as null.
        /// </summary>
        public new PortosIdentity Identity => (PortosIdentity) base.Identity;

        public bool IsAdmin => IPrincipalExtensions.IsAdmin(this);

        #endregion

        #region Identity selection
        
        /// <summary>
        /// Picks the first PortosIdentity. If there is none, it falls back to the first identity of
        /// any kind, or to null for an empty sequence.
        /// </summary>
        private static ClaimsIdentity SelectPrimaryIdentity(IEnumerable<ClaimsIdentity> identities)
        {
            ClaimsIdentity identity = null;

            foreach (var claimsIdentity in identities)
            {
                if (claimsIdentity is PortosIdentity)
                {
                    identity = claimsIdentity;
                    break;
                }
            }

            return identity ?? identities.FirstOrDefault();
        }

        #endregion
        
        #region Overrides of ClaimsPrincipal

        public override bool IsInRole(string roleName)
        {
            // A holder of the Admin role passes a check for any role name, including names they
            // were never given.
            return base.IsInRole(roleName) || base.IsInRole(RoleHelper.GetRoleName(Roles.Admin));
        }

        #endregion

        #region Static methods
        
        public static PortosPrincipal CreateAnonymous()
        {
            return new PortosPrincipal(PortosIdentity.CreateAnonymous());
        }

        #endregion

        #region IPortosPrincipal
        
        IPortosIdentity IPortosPrincipal.Identity => Identity;

        #endregion
    }
}
