/*
 * Extends the identity contract with a device that may be null, plus a default accessor that turns
 * a missing device into an UnauthorizedException.
 */
using CyroRex.Portos.Core.Exceptions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Security;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication
{
    public interface ILinkPortosIdentity : IPortosIdentity
    {
        IUserProfileContextDevice Device { get; }

        /// <summary>
        /// Implementers inherit this body, so callers get an exception rather than null when Device
        /// is unset.
        /// </summary>
        IUserProfileContextDevice GetDevice()
        {
            return Device
                ?? throw new UnauthorizedException($"Could not retrieve device associated with unauthenticated identity.");
        }
    }
}
