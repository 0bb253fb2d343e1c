/*
 * Reads identity values out of a ClaimsIdentity by claim type in two flavours: Find methods return
 * the first matching claim's value or null, while Get methods go through GetFirstValue and throw
 * when the claim is absent. Standard claim types cover ID, user name and roles, and the
 * Portos-specific types come from PortosClaimTypes through the private constants. GetFirstValue
 * and GetSingleValue check the identity for null and then hand its claims to the
 * IEnumerable<Claim> helpers, which raise InvalidOperationException on missing or, for the single
 * variant, repeated claims.
 */
namespace CyroRex.Portos.Core.Models.Security
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Claims;

    public static class ClaimsIdentityExtensions
    {
        private const string FullNameClaimType = PortosClaimTypes.FullName;
        private const string DeviceNameClaimType = PortosClaimTypes.DeviceName;
        private const string FeatureNameClaimType = PortosClaimTypes.FeatureName;
        private const string DeviceEnvironmentNameClaimType = PortosClaimTypes.DeviceEnvironmentName;
        private const string DeviceDescriptionClaimType = PortosClaimTypes.DeviceDescription;

        /// <summary>
        /// True only if every listed type has a first claim with a non-empty value; the first
        /// failing type ends the loop with false, and an empty list returns true. Only the first
        /// claim of each type is checked, so a later non-empty duplicate does not help.
        /// </summary>
        internal static bool HasNonEmptyClaims(this ClaimsIdentity self, params string[] claimTypes)
        {
            if (claimTypes == null)
            {
                throw new ArgumentNullException(nameof(claimTypes));
            }

            foreach (string claimType in claimTypes)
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

        /// <summary>
        /// Returns every role claim's value in claim order, and an empty sequence when there are
        /// none.
        /// </summary>
        public static IEnumerable<string> FindRoles(this ClaimsIdentity self) =>
            self.FindAll(ClaimTypes.Role).Select(c => c.Value);

        /// <summary>
        /// As with the other Find methods, a missing claim yields null rather than an exception,
        /// while a null identity fails on the instance call with NullReferenceException.
        /// </summary>
        public static string FindId(this ClaimsIdentity self) =>
            self.FindFirst(ClaimTypes.NameIdentifier)?.Value;

        public static string FindUserName(this ClaimsIdentity self) =>
            self.FindFirst(ClaimTypes.Name)?.Value;

        public static string FindFullName(this ClaimsIdentity self) =>
            self.FindFirst(FullNameClaimType)?.Value;

        public static string FindDeviceName(this ClaimsIdentity self) =>
            self.FindFirst(DeviceNameClaimType)?.Value;

        public static string FindFeatureName(this ClaimsIdentity self) =>
            self.FindFirst(FeatureNameClaimType)?.Value;

        public static string FindDeviceEnvironmentName(this ClaimsIdentity self) =>
            self.FindFirst(DeviceEnvironmentNameClaimType)?.Value;

        public static string FindDeviceDescription(this ClaimsIdentity self) =>
            self.FindFirst(DeviceDescriptionClaimType)?.Value;

        /// <summary>
        /// Unlike FindId, this throws InvalidOperationException when no NameIdentifier claim
        /// exists.
        /// </summary>
        public static string GetId(this ClaimsIdentity self) =>
            self.GetFirstValue(ClaimTypes.NameIdentifier);

        public static string GetUserName(this ClaimsIdentity self) =>
            self.GetFirstValue(ClaimTypes.Name);

        public static string GetFullName(this ClaimsIdentity self) =>
            self.GetFirstValue(FullNameClaimType);

        public static string GetDeviceName(this ClaimsIdentity self) =>
            self.GetFirstValue(DeviceNameClaimType);

        public static string GetDeviceEnvironmentName(this ClaimsIdentity self) =>
            self.GetFirstValue(DeviceEnvironmentNameClaimType);

        public static string GetDeviceDescription(this ClaimsIdentity self) =>
            self.GetFirstValue(DeviceDescriptionClaimType);

        internal static string GetFirstValue(this ClaimsIdentity self, string type)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return self.Claims.GetFirstValue(type);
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
}
