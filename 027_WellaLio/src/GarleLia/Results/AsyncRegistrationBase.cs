using System;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using App.ValidationRules;
using Assertions;
using WellaLio;
using Utilities;
using WellaLio.Core.Data;

namespace GarleLia.Results
{
    /// <summary>
    /// Base for asynchronous registration operations; the non-generic IOperation entry point
    /// forwards to the typed ExecuteAsync.
    /// </summary>
    internal abstract class AsyncRegistrationBase<T> : IOperation<T>, IOperation, IVersionProvider
        where T: RegistrationResult
    {
        private readonly ServiceRequest _request;

        public abstract Task<OperationResult<T>> ExecuteAsync(CancellationToken token);

        public AsyncRegistrationBase(ServiceRequest request)
        {
            _request = request ?? throw new ArgumentNullException(nameof(request));
        }

        public string GetVersion()
        {
            // This cast assumes the request's response is a SoapEnvelopeReader and throws
            // InvalidCastException otherwise; the raw XML is returned unformatted.
            return ((SoapEnvelopeReader)_request.GetResponse()).ToFormattedString(false, SaveOptions.DisableFormatting);
        }

        async Task<IOperationResult> IOperation.ExecuteAsync(CancellationToken token)
        {
            // ConfigureAwait(false) avoids resuming on the caller's context, which helps prevent
            // deadlocks when callers block on the task.
            return await ExecuteAsync(token).ConfigureAwait(false);
        }
    }
}
