/*
 * Base for a typed response that holds the request, the raw response message, and either a result
 * or a FaultException. It never holds both or neither. The two protected constructors funnel into
 * a private one that enforces this rule and sets IsSuccessful to true exactly when no error was
 * given.
 */
using System;
using System.ServiceModel;
using JetBrains.Annotations;
using static Text.StringTable;

namespace WellaLioClient
{
    public abstract class GarleLiaResponse<TResult> : IEKasaResponse<TResult>
      where TResult : class
    {
        private readonly GarleLiaResponseMessage message;
        private readonly IEKasaRequest<TResult> request;
        private readonly bool successful;
        private readonly TResult result;
        private readonly FaultException error;

        protected GarleLiaResponse([NotNull] IEKasaRequest<TResult> request, [NotNull] GarleLiaResponseMessage responseMessage, [NotNull] TResult result)
          : this(request, responseMessage, result, null)
        {
        }

        protected GarleLiaResponse([NotNull] IEKasaRequest<TResult> request, [NotNull] GarleLiaResponseMessage responseMessage, FaultException error)
          : this(request, responseMessage, default, error)
        {
        }

        private GarleLiaResponse([NotNull] IEKasaRequest<TResult> request, [NotNull] GarleLiaResponseMessage responseMessage, [CanBeNull]TResult result, [CanBeNull]FaultException error)
        {
            this.request = request ?? throw new ArgumentNullException(GetString26());
            this.message = responseMessage ?? throw new ArgumentNullException(GetString13());

            // Both null is rejected, for example a result constructor that was handed a null
            // result.
            if (result == null && error == null)
            {
                throw new ArgumentException(GetString27());
            }
            // This pair can only arise through the private constructor, since each public path
            // fixes one side to null.
            if (result != null && error != null)
            {
                throw new ArgumentException(GetString28());
            }

            // Success is derived from the error alone. A result-only construction gives true, and
            // an error-only one gives false.
            this.successful = error == null;
            this.result = result;
            this.error = error;
        }

        public IEKasaRequest<TResult> Request => this.request;

        public bool IsSuccessful => this.successful;

        public TResult Result => this.result;

        public FaultException Error => this.error;

        /// <summary>
        /// Gets the underlying response message.
        /// </summary>
        /// <returns>
        /// The <see cref="GarleLiaResponseMessage"/> this response was created from.
        /// </returns>
        public GarleLiaResponseMessage GetResponseMessage() => this.message;
    }
}
