/*
 * Typed view over the non-generic RegisterToken base. The constructor turns the typed registration
 * and retry handlers into base delegates through the adapter ToDelegate calls. Each property,
 * whether a public member hiding the base one or an explicit interface member, reads the base
 * value and casts it back to TRequest or TResult.
 */
using System.Runtime;
using VatRates;
using WellaLio.Core.Data;

namespace WellaLio;

public sealed class RegisterToken<TRequest, TResult> : RegisterToken, IRegisterToken<TResult>, IRegisterToken, IRegisterToken<TRequest, TResult>, IRegisterControlToken
    where TRequest : RegistrationRequest
    where TResult : RegistrationResult
{
    /// <summary>
    /// Both handlers go through RegistrationAdapter and RetryAdapter before reaching the base, so
    /// the base constructor only ever receives the converted delegates.
    /// </summary>
    internal RegisterToken(TRequest request,
                           RegistrationHandler<TRequest, TResult> registrationHandler,
                           RetryRequestAsyncFactoryHandler<TRequest> retryRequestAsyncFactoryHandler)
        : base(request,
               RegistrationAdapter<TRequest, TResult>.ToDelegate(registrationHandler),
               RetryAdapter<TRequest>.ToDelegate(retryRequestAsyncFactoryHandler))
    {
    }

    /// <summary>
    /// A null base value casts to null, because TRequest is constrained to a reference type.
    /// </summary>
    public new TRequest Request
    {
        get { return (TRequest)base.Request; }
    }

    public new TRequest OriginalRequest
    {
        get { return (TRequest)base.OriginalRequest; }
    }

    public new TResult Result
    {
        get { return (TResult)base.Result; }
    }

    TRequest IRegisterToken<TRequest, TResult>.OriginalRequest
    {
        get { return (TRequest)base.OriginalRequest; }
    }

    TRequest IRegisterToken<TRequest, TResult>.Request
    {
        get { return (TRequest)base.Request; }
    }

    TResult IRegisterToken<TResult>.Result
    {
        get { return (TResult)base.Result; }
    }

}
