/*
 * Holds the outcome of one asynchronous operation: the request that produced it, the response
 * envelope it was read from, and exactly one of a typed result or a fault. Derived classes pick
 * one of the two protected constructors, and both go through the private constructor, which
 * enforces the either-or rule. Callers check IsSuccessful before reading Result or Error.
 */
using ChduLite.Initialization;
using Messages;
using System;
using System.ServiceModel;

namespace Assertions
{
    internal abstract class OperationResult<T> : IResult<T> where T : class
    {
        private readonly ResponseEnvelope envelope;
        private readonly IAsyncOperation<T> request;
        private readonly bool isSuccessful;
        private readonly T? result;
        private readonly FaultException? error;

        protected OperationResult(IAsyncOperation<T> request, ResponseEnvelope envelope, T result)
            : this(request, envelope, result, null) { }

        protected OperationResult(IAsyncOperation<T> request, ResponseEnvelope envelope, FaultException error)
            : this(request, envelope, default, error) { }

        /// <summary>
        /// Throws when both result and error are null and when both are set, so a successful
        /// instance always has a non-null Result and a failed one a non-null Error.
        /// </summary>
        private OperationResult(IAsyncOperation<T> request, ResponseEnvelope envelope, T? result, FaultException? error)
        {
            this.request = request ?? throw new ArgumentNullException(Strings.ab());
            this.envelope = envelope ?? throw new ArgumentNullException(Strings.bi());

            if (result is null && error is null)
            {
                throw new ArgumentException(Strings.bv());
            }

            if (result is not null && error is not null)
            {
                throw new ArgumentException(Strings.bW());
            }

            // Success is decided only by the absence of an error. The earlier checks guarantee
            // that Result is then non-null.
            this.isSuccessful = error is null;
            this.result = result;
            this.error = error;
        }

        public IAsyncOperation<T> Request => this.request;

        public bool IsSuccessful => this.isSuccessful;

        public T? Result => this.result;

        public FaultException? Error => this.error;

        public ResponseEnvelope GetEnvelope()
        {
            return this.envelope;
        }
    }
}
