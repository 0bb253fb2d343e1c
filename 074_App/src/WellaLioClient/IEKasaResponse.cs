/*
 * Wraps one outcome: its originating request, a success flag, a nullable Result or FaultException,
 * and the raw message.
 */
using System.ServiceModel;

namespace WellaLioClient;

public interface IEKasaResponse<TResult> where TResult : class
{
    IEKasaRequest<TResult> Request { get; }

    bool IsSuccessful { get; }

    TResult? Result { get; }

    FaultException? Error { get; }

    GarleLiaResponseMessage GetResponseMessage();
}
