/*
 * Adapts a handler that takes a specific request type and returns a specific result type to the
 * untyped SubmitHandler that RegistrationProcessor runs, then exposes the stored result through
 * IRegisterRequest<T> as T. Processing, state and cancellation all come from the base class.
 */
using System.Threading.Tasks;
using System.Threading;
using Folders;
using Keys;
using WellaLio;
using VatRates;
using WellaLio.Core.Data;

namespace Cryptography.Mac.Operations
{
    sealed class TypedRegistration<T> : RegistrationProcessor, IRegisterRequest<T>
        where T : RegistrationResult
    {
        internal TypedRegistration(RegistrationRequest request, SubmitHandler submitHandler)
            : base(request, submitHandler)
        {
            
        }

        internal static TypedRegistration<U> Create<TK, U>(TK request, SubmitHandler<TK, U> handler)
            where TK : RegistrationRequest
            where U : RegistrationResult
        {
            if (handler is null)
            {
                throw new System.ArgumentNullException(nameof(handler));
            }
            // The processor hands back the same request object it was built with, so the cast to
            // TK holds for the request passed to Create.
            async Task<RegistrationResult> invoke(RegistrationRequest request, CancellationToken token)
            {
                var post = await handler((TK)request, token).ConfigureAwait(continueOnCapturedContext: false);
                return post;
            }
            return new TypedRegistration<U>(request, invoke);
        }

        /// <summary>
        /// Reads the base Result and casts it to T: a null Result gives null, and a result of
        /// another type throws InvalidCastException.
        /// </summary>
        T IRegisterRequest<T>.Result => (T)Result;
    }
}
