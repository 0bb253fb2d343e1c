/*
 * Narrows the base IRegisterToken Result to the TResult subtype.
 */
using WellaLio.Core.Services;

namespace WellaLio.Core.Data
{
    public interface IRegisterToken<TResult> : IRegisterToken
        where TResult : RegistrationResult
    {
        new TResult Result { get; }
    }
}
