/*
 * Declares the sign-in contract: a current principal, asynchronous sign-in and sign-out, and a
 * subscription for principal changes. A generic form narrows the principal to one IPortosPrincipal
 * subtype.
 */
using CyroRex.Portos.Core.Models.Security;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication
{
    public interface IAuthManager
    {
        IPortosPrincipal User { get; }
        /// <summary>
        /// The returned IDisposable is the subscription handle, and the handler may receive a null
        /// principal.
        /// </summary>
        IDisposable GetUserChangedToken(Action<IPortosPrincipal?> userChangeHandler);
        Task<IPortosPrincipal?> SignInAsync(AuthCredentials credentials, CancellationToken cancellationToken);
        Task SignOutAsync(CancellationToken cancellationToken);
    }

    public interface IAuthManager<TPrincipal> : IAuthManager where TPrincipal : IPortosPrincipal
    {
        /// <summary>
        /// Hides the base property with one typed as TPrincipal and marked nullable.
        /// </summary>
        new TPrincipal? User { get; }

        new IDisposable GetUserChangedToken(Action<TPrincipal?> userChangeHandler);
        Task<TPrincipal?> SignInAsync(AuthCredentials credentials, CancellationToken cancellationToken);
    }
}
