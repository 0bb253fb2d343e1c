/*
 * Pairs a registration request with an optional response at three levels of typing. The
 * non-generic base owns the two fields. The generic subclasses add no state: they hide Request and
 * Response with properties that cast the stored base values to the type arguments. The
 * two-argument constructors pass values straight down to the base, and the one-argument
 * constructors chain to them with a null response.
 */
using System;
using System.Runtime.CompilerServices;

namespace WellaLio;

public abstract class RegistrationExchange
{
    private readonly RegistrationRequest request;
    private readonly RegistrationResponse? response;

    protected RegistrationExchange(RegistrationRequest request)
        : this(request, null)
    {
    }

    protected RegistrationExchange(RegistrationRequest request, RegistrationResponse? response)
    {
        // The request is required and null throws. The response is stored as given, so an exchange
        // can exist with no response.
        this.request = request ?? throw new ArgumentNullException(nameof(request));
        this.response = response;
    }

    public RegistrationRequest Request
    {
        get { return request; }
    }

    public RegistrationResponse? Response
    {
        get { return response; }
    }

}

public abstract class RegistrationExchange<TRegistrationRequest> : RegistrationExchange
    where TRegistrationRequest : RegistrationRequest
{
    protected RegistrationExchange(TRegistrationRequest request)
        : this(request, null)
    {
    }

    protected RegistrationExchange(TRegistrationRequest request, RegistrationResponse? response)
        : base(request, response)
    {
    }

    public new TRegistrationRequest Request
    {
        get { return (TRegistrationRequest)base.Request; }
    }

}

public abstract class RegistrationExchange<TRegistrationRequest, TRegistrationResponse> : RegistrationExchange<TRegistrationRequest>
    where TRegistrationRequest : RegistrationRequest
    where TRegistrationResponse : RegistrationResponse
{
    /// <summary>
    /// For the reference-constrained TRegistrationResponse?, default is null, so this matches the
    /// base's request-only constructor.
    /// </summary>
    protected RegistrationExchange(TRegistrationRequest request)
        : this(request, default)
    {
    }

    protected RegistrationExchange(TRegistrationRequest request, TRegistrationResponse? response)
        : base(request, response)
    {
    }

    public new TRegistrationResponse? Response
    {
        // The cast yields null when no response was stored.
        get { return (TRegistrationResponse?)base.Response; }
    }

}
