/*
 * Types both sides of a register token: OriginalRequest and Request hide the base members as
 * TRequest, while the typed Result comes from IRegisterToken<TResult>.
 */
using WellaLio.Core.Services;

namespace WellaLio.Core.Data
{
    public interface IRegisterToken<TRequest, TResult> : IRegisterToken<TResult>, IRegisterToken
        where TRequest : RegistrationRequest
        where TResult : RegistrationResult
    {
        new TRequest OriginalRequest { get; }

        new TRequest Request { get; }
    }
}
