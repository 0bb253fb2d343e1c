/*
 * Client contract for submitting registrations. CreateRequest builds a typed request from either a
 * receipt or a location registration request together with an X509 certificate. Awaiting
 * GetResponseAsync yields a response with a Result, a GarleLiaRegistrationException Error and an
 * IsSuccessful flag. Each request and response can render its content as a string through
 * IEKasaMessage, and the generic interfaces hide the untyped members with members typed as
 * TResult.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;

namespace WellaLio.Core
{
    public interface IEKasaClient
    {
        IEKasaClientRequest<ReceiptRegistrationResult> CreateRequest(ReceiptRegistrationRequest receipt, X509Certificate2 certificate);
        IEKasaClientRequest<LocationRegistrationResult> CreateRequest(LocationRegistrationRequest location, X509Certificate2 certificate);
    }

    public interface IEKasaMessage
    {
        string ReadContentAsString();
    }

    public interface IEKasaClientRequest : IEKasaMessage
    {
        Task<IEKasaClientResponse> GetResponseAsync(CancellationToken cancellationToken);
    }

    public interface IEKasaClientRequest<TResult> : IEKasaClientRequest, IEKasaMessage where TResult : RegistrationResult
    {
        new Task<IEKasaClientResponse<TResult>> GetResponseAsync(CancellationToken cancellationToken);
    }

    public interface IEKasaClientResponse : IEKasaMessage
    {
        RegistrationResult Result { get; }
        GarleLiaRegistrationException Error { get; }
        bool IsSuccessful { get; }
    }

    public interface IEKasaClientResponse<TResult> : IEKasaClientResponse, IEKasaMessage
    {
        new TResult Result { get; }
    }
}
