/*
 * Adds an optional cash-register device profile to a Portos identity. GetDevice returns the
 * device, or throws UnauthorizedException when Device is null, which the code treats as an
 * unauthenticated identity.
 */
using CyroRex.Portos.Core.Exceptions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Security;
using System.Security.Principal;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication
{
    public interface ICashRegisterPortosIdentity : IPortosIdentity, IIdentity
    {
        IUserProfileCashRegisterDevice? Device { get; }

        IUserProfileCashRegisterDevice GetDevice()
            => Device ?? throw new UnauthorizedException("Could not retrieve device associated with unauthenticated identity.");
    }
}
