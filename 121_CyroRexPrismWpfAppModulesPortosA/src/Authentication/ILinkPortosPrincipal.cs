/*
 * Principal for a link sign-in, re-declaring Identity with the narrower ILinkPortosIdentity type.
 */
using CyroRex.Portos.Core.Models.Security;
using System.Security.Principal;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication
{
    public interface ILinkPortosPrincipal : IPortosPrincipal, IPrincipal
    {
        new ILinkPortosIdentity Identity { get; }
    }
}
