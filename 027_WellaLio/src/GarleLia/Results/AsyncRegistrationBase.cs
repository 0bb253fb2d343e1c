/*
 * Base for asynchronous registration operations that keep the prepared client request and expose
 * its XML as their version text. Subclasses supply the typed ExecuteAsync; the explicit
 * non-generic IOperation.ExecuteAsync awaits it and returns the same result as IOperationResult,
 * so callers holding only IOperation run the same code path.
 */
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
    internal abstract class AsyncRegistrationBase<T> : IOperation<T>, IOperation, IVersionProvider
        where T: RegistrationResult
    {
        private readonly WellaLioClient.GarleLiaRequest _request;

        public abstract Task<OperationResult<T>> ExecuteAsync(CancellationToken token);

        public AsyncRegistrationBase(WellaLioClient.GarleLiaRequest request)
        {
            // The request is required at construction, so GetVersion can always read it.
            _request = request ?? throw new ArgumentNullException(nameof(request));
        }

        public string GetVersion()
        {
            // The signed request message's raw XML, returned unformatted.
            return _request.GetRequestMessage().ToString(false, SaveOptions.DisableFormatting);
        }

        async Task<IOperationResult> IOperation.ExecuteAsync(CancellationToken token)
        {
            return await ExecuteAsync(token).ConfigureAwait(false);
        }
    }
}
