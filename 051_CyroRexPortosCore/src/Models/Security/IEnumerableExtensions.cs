/*
 * Looks up claims by exact, case-sensitive type in a claim sequence, throwing
 * InvalidOperationException where a value is required instead of returning null.
 */
namespace CyroRex.Portos.Core.Models.Security
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Claims;

    internal static class IEnumerableExtensions
    {
        /// <summary>
        /// Takes the first match even when the type occurs several times.
        /// </summary>
        public static string GetFirstValue(this IEnumerable<Claim> self, string type)
        {
            var claim = self.FirstOrDefault(c => c.Type == type)
                ?? throw new InvalidOperationException($"Claim type `{type}` was not found.");

            return claim.Value;
        }

        public static Claim GetSingle(this IEnumerable<Claim> self, string type)
        {
            return self.GetSingleOrDefault(type)
                ?? throw new InvalidOperationException($"Claim type `{type}` was not found.");
        }

        /// <summary>
        /// All matches are materialised so they can be counted: none gives null, one gives that
        /// claim, and two or more throw, so a duplicate is never silently picked.
        /// </summary>
        public static Claim GetSingleOrDefault(this IEnumerable<Claim> self, string type)
        {
            var claims = self
                .Where(claim => claim.Type == type)
                .ToArray();

            if (claims.Length == 0)
            {
                return null;
            }

            if (claims.Length == 1)
            {
                return claims[0];
            }

            throw new InvalidOperationException($"More than one claim matches the type `{type}`.");
        }

        /// <summary>
        /// Throws when the type is missing (through GetSingle) or repeated (through
        /// GetSingleOrDefault).
        /// </summary>
        public static string GetSingleValue(this IEnumerable<Claim> self, string type) =>
            self.GetSingle(type).Value;
    }
}
