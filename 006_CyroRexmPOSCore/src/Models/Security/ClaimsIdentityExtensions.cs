/*
 * Reads user, role and device values out of a ClaimsIdentity's claims by claim type. The Find
 * methods return null when a claim is missing. The Get methods route through GetFirstValue and the
 * IEnumerable helpers and throw InvalidOperationException instead, and GetSingleValue also rejects
 * a type that occurs more than once. HasNonEmptyClaims is the presence check that PortosIdentity's
 * authentication test builds on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using IClaims = System.Collections.Generic.IEnumerable<System.Security.Claims.Claim>;

namespace CyroRex.mPOS.Core.Models.Security
{
    public static class ClaimsIdentityExtensions
    {
        /// <summary>
        /// Only the first claim of each type is inspected, so a later non-empty duplicate does not
        /// make up for an empty first one. With an empty claimTypes array the loop never runs and
        /// the result is true.
        /// </summary>
        internal static bool HasNonEmptyClaims(this ClaimsIdentity self, params string[] claimTypes)
        {
            if (claimTypes == null)
            {
                throw new ArgumentNullException(nameof(claimTypes));
            }
            
            foreach (var claimType in claimTypes)
            {
                var claim = self.FindFirst(claimType);
                if (claim == null)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(claim.Value))
                {
                    return false;
                }
            }

            return true;
        }

        public static IEnumerable<string> FindRoles(this ClaimsIdentity self)
        {
            // The Select is deferred, so the Role claims are read when the result is enumerated,
            // not when this method is called.
            return self.FindAll(ClaimTypes.Role).Select(c => c.Value);
        }

        /// <summary>
        /// Returns null rather than throwing when no NameIdentifier claim exists; GetUserName is
        /// the throwing counterpart.
        /// </summary>
        public static string FindUserName(this ClaimsIdentity self)
        {
            return self.FindFirst(ClaimTypes.NameIdentifier)?.Value;
        }

        public static string FindDeviceName(this ClaimsIdentity self)
        {
            return self.FindFirst("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicenameclaim")?.Value;
        }

        public static string FindDeviceEnvironmentName(this ClaimsIdentity self)
        {
            return self.FindFirst("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/deviceenvironmentnameclaim")?.Value;
        }

        public static string FindDeviceDescription(this ClaimsIdentity self)
        {
            return self.FindFirst("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicedescriptionclaim")?.Value;
        }

        public static string GetUserName(this ClaimsIdentity self)
        {
            return self.GetFirstValue(ClaimTypes.NameIdentifier);
        }

        public static string GetDeviceName(this ClaimsIdentity self)
        {
            return self.GetFirstValue("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicenameclaim");
        }

        public static string GetDeviceEnvironmentName(this ClaimsIdentity self)
        {
            return self.GetFirstValue("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/deviceenvironmentnameclaim");
        }

        public static string GetDeviceDescription(this ClaimsIdentity self)
        {
            return self.GetFirstValue("http://www.schemas.cyrorex.sk/ws/2019/09/identity/claims/devicedescriptionclaim");
        }

        /// <summary>
        /// Throws ArgumentNullException for a null identity and, through FindFirstValue,
        /// InvalidOperationException when no claim of the type exists. A claim that exists with an
        /// empty value is returned as it is.
        /// </summary>
        internal static string GetFirstValue(this ClaimsIdentity self, string type)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return self.Claims.FindFirstValue(type);
        }

        internal static string GetSingleValue(this ClaimsIdentity self, string type)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return self.Claims.GetSingleValue(type);
        }
    }
    
    internal static class IEnumerableExtensions
    {
        public static string FindFirstValue(this IClaims self, string type)
        {
            // Takes the first match in claim order, so duplicates of the type are ignored rather
            // than rejected.
            var claim = self.FirstOrDefault(c => c.Type == type);
            if (claim == null)
            {
                throw new InvalidOperationException($"Claim type `{type}` was not found.");
            }

            return claim.Value;
        }

        public static Claim GetSingle(this IClaims self, string type)
        {
            var claim = self.GetSingleOrDefault(type);
            if (claim == null)
            {
                throw new InvalidOperationException($"Claim type `{type}` was not found.");
            }

            return claim;
        }

        public static Claim GetSingleOrDefault(this IClaims self, string type)
        {
            // The matches are materialised into an array so they can be counted. Zero matches give
            // null and one match gives that claim. Two claims of the same type, for example two
            // Role claims, throw InvalidOperationException.
            var filteredClaims = self
                                 .Where(claim => claim.Type == type)
                                 .ToArray();

            switch (filteredClaims.Length)
            {
                case 0:
                    return null;
                
                case 1:
                    return filteredClaims[0];
                
                default:
                    throw new InvalidOperationException($"More than one claim matches the type `{type}`.");
            }
        }

        /// <summary>
        /// Fails both when the type is missing, through GetSingle, and when it appears more than
        /// once, through GetSingleOrDefault.
        /// </summary>
        public static string GetSingleValue(this IClaims self, string type)
        {
            return self.GetSingle(type).Value;
        }
    }
}
