/*
 * A principal that exposes the typed identity, hiding IPrincipal.Identity, and adds an admin flag.
 */
namespace CyroRex.mPOS.Core.Models.Security
{
    using System.Security.Principal;

    public interface IPortosPrincipal : IPrincipal
    {
        IPortosIdentity Identity { get; }

        bool IsAdmin { get; }
    }
}
