/*
 * Converts any claims principal into a PortosPrincipal: one that already is one is returned
 * unchanged, others keep only their PortosIdentity identities, and null yields an empty principal.
 */
using System.Linq;
using System.Security.Claims;

namespace CyroRex.Portos.Core.Models.Security
{
    public static class ClaimsPrincipalExtensions
    {
        public static PortosPrincipal ToPortosPrincipal(this ClaimsPrincipal self)
        {
            if (self is PortosPrincipal principal)
            {
                return principal;
            }

            if (self != null)
            {
                return new PortosPrincipal(self.Identities.OfType<PortosIdentity>());
            }

            return new PortosPrincipal();
        }
    }
}
