/*
 * A registration outcome holding either a result or an error. Each constructor sets exactly one of
 * them and rejects null, so the other stays null. IsSuccessful depends only on Error being null.
 * The generic subclass hides Result with a cast to TResult.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio;

public abstract class RegistrationResponse
{
    private readonly RegistrationResult? result;
    private readonly GarleLiaError? error;

    protected RegistrationResponse(RegistrationResult result)
    {
        this.result = result ?? throw new ArgumentNullException(nameof(result));
    }

    protected RegistrationResponse(GarleLiaError error)
    {
        this.error = error ?? throw new ArgumentNullException(nameof(error));
    }

    public RegistrationResult? Result
    {
        get { return result; }
    }

    public GarleLiaError? Error
    {
        get { return error; }
    }

    public bool IsSuccessful
    {
        // Because the constructors make the two fields exclusive, true here means Result is
        // non-null.
        get { return Error == null; }
    }

}

public abstract class RegistrationResponse<TResult> : RegistrationResponse
    where TResult : RegistrationResult
{
    protected RegistrationResponse(TResult result)
        : base(result)
    {
    }

    protected RegistrationResponse(GarleLiaError error)
        : base(error)
    {
    }

    public new TResult? Result
    {
        // The cast yields null for an error response, since Result is null in that case.
        get { return (TResult?)base.Result; }
    }

}
