/*
 * Principal for a cash register sign-in, re-declaring Identity with the narrower
 * ICashRegisterPortosIdentity type.
 */
using CyroRex.Portos.Core.Models.Security;
using System.Security.Principal;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication
{
    public interface ICashRegisterPortosPrincipal : IPortosPrincipal, IPrincipal
    {
        new ICashRegisterPortosIdentity Identity { get; }
    }
}
