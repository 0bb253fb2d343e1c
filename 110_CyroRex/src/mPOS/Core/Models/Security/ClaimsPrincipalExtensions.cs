/*
 * Converts any ClaimsPrincipal into a PortosPrincipal, returning it unchanged when it already is
 * one.
 */
using System.Linq;
using System.Security.Claims;

namespace CyroRex.mPOS.Core.Models.Security
{
    public static class ClaimsPrincipalExtensions
    {
        public static PortosPrincipal ToPortosPrincipal(this ClaimsPrincipal self)
        {
            if (self is PortosPrincipal principal)
            {
                return principal;
            }
            else if (self != null)
            {
                // Keeps only PortosIdentity identities and drops any others.
                var identities = self.Identities.OfType<PortosIdentity>();

                return new PortosPrincipal(identities);
            }
            else
            {
                // A null receiver gets a new parameterless PortosPrincipal.
                return new PortosPrincipal();
            }
        }
    }
}
