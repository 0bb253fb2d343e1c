/*
 * Collects permission name constants, pairing each base name with a '.Manage' variant, plus the
 * comparer for matching them.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net.Licensing.Users;

[SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1509:Opening braces should not be preceded by blank line", Justification = "<Pending>")]

    public readonly struct UserPermissionNames {
        public const string Administrator = "Administrator";

        public const string ApiKeys = "ApiKeys";
        public const string ApiKeysManager = "ApiKeys.Manage";

        public const string Organizations = "Organizations";
        public const string OrganizationsManager = "Organizations.Manage";

        public const string Users = "Users";
        public const string UsersManager = "Users.Manage";

        public const string Subdomains = "Subdomains";
        public const string SubdomainsManager = "Subdomains.Manage";

        public const string ExposeUsers = "ExposeUsers";
        public const string ExposeUsersManager = "ExposeUsers.Manage";
        /// <summary>
        /// An extra permission beyond the base and manage pair for expose users.
        /// </summary>
        public const string ExposeUsersGetAccessToken = "ExposeUsers.GetAccessToken";

        /// <summary>
        /// Ordinal comparison is case-sensitive: "users" and "Users" are different permissions.
        /// </summary>
        public static StringComparer GetComparer() {
            return StringComparer.Ordinal;
        }
    }
