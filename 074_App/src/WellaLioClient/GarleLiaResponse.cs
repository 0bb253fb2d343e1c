/*
 * Immutable result of a request that pairs the request and the raw response message with exactly
 * one of a typed result or a SOAP fault. The two protected constructors choose which side is
 * filled, and the private one enforces that exactly one is non-null.
 */
using Text;
using System;
using System.ServiceModel;

namespace WellaLioClient
{
    /// <summary>
    /// Base class for server's respone to garleLia request. Contains <see cref="GarleLiaResponseMessage"/>.
    /// </summary>
    /// <typeparam name="TResult">Request's result type.</typeparam>
    /// <seealso cref="GarleLiaResponseMessage"/>
    public abstract class GarleLiaResponse<TResult> : IEKasaResponse<TResult> where TResult : class
    {
        private readonly GarleLiaResponseMessage _responseMessage;
        private readonly IEKasaRequest<TResult> _request;
        private readonly bool _isSuccessful;
        private readonly TResult _result;
        private readonly FaultException _error;

        protected GarleLiaResponse(IEKasaRequest<TResult> request, GarleLiaResponseMessage responseMessage, TResult result) : 
            this(request, responseMessage, result, null)
        {
        }

        /// <summary>
        /// Here default(TResult) is null because TResult is constrained to class.
        /// </summary>
        protected GarleLiaResponse(IEKasaRequest<TResult> request, GarleLiaResponseMessage responseMessage, FaultException error) :
            this (request, responseMessage, default(TResult), error)
        {
        }

        private GarleLiaResponse(IEKasaRequest<TResult> request, GarleLiaResponseMessage responseMessage, TResult result, FaultException error)
        {
            _request = request ?? throw new ArgumentNullException(StringTable.GetString11());
            _responseMessage = responseMessage ?? throw new ArgumentNullException(StringTable.GetString7());
            // Rejects both-null and both-set, so IsSuccessful alone tells whether Result or Error
            // holds the value.
            if (result == null && error == null)
            {
                throw new ArgumentException(StringTable.GetString12());
            }
            if (result != null && error != null)
            {
                throw new ArgumentException(StringTable.GetString13());
            }

            // Success means error is null. The checks above guarantee result is non-null in
            // exactly that case, so Result is never null when IsSuccessful is true.
            _isSuccessful = error == null;
            _result = result;
            _error = error;
        }

        public IEKasaRequest<TResult> Request => _request;

        public bool IsSuccessful => _isSuccessful;

        public TResult Result => _result;

        public FaultException Error => _error;

        public GarleLiaResponseMessage GetResponseMessage() => _responseMessage;
    }
}
