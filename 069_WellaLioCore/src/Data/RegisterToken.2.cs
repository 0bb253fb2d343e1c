namespace WellaLio.Core.Data {
	using Adapters;
	using WellaLio.Core.Services;

	/// <summary>
	/// Represents a registration token.
	/// </summary>
	/// <typeparam name="TRequest">Type of <see cref="RegistrationRequest"/> for a registration.</typeparam>
	/// <typeparam name="TResult">Type of <see cref="RegistrationResult"/> for a registration result.</typeparam>
	public sealed class RegisterToken<TRequest, TResult> :
		RegisterToken,
		IRegisterToken<TResult>,
		IRegisterToken<TRequest, TResult>
		where TRequest : RegistrationRequest
		where TResult : RegistrationResult
	{
		/// <summary>
		/// Constructs a new instance of <see cref="RegisterToken{TRequest, TResult}"/>.
		/// </summary>
		/// <param name="registrationRequest">A registration request.</param>
		/// <param name="submitHandler">A submit handler.</param>
		/// <param name="retryRequestFactory">A handler to make a retry request based on recent request.</param>
		public RegisterToken(TRequest registrationRequest, SubmitAsyncHandler<TRequest, TResult> submitHandler, RetryRequestAsyncFactoryHandler<TRequest> retryRequestFactory)
			: base(registrationRequest, SubmitHandlerAdapter<TRequest, TResult>.ToDelegate(submitHandler), RetryRequestAdapter<TRequest>.ToDelegate(retryRequestFactory))
		{ }

		/// <inheritdoc cref="IRegisterToken{TResult}.Result"/>
		public new TResult Result => (TResult)base.Result;

		/// <inheritdoc cref="IRegisterToken{TRequest, TResult}.OriginalRequest"/>
		public new TRequest OriginalRequest => (TRequest)base.OriginalRequest;

		/// <inheritdoc cref="IRegisterToken{TRequest, TResult}.Request"/>
		public new TRequest Request => (TRequest)base.Request;

		/// <inheritdoc/>
		TRequest IRegisterToken<TRequest, TResult>.OriginalRequest => (TRequest)base.OriginalRequest;

		/// <inheritdoc/>
		TRequest IRegisterToken<TRequest, TResult>.Request => (TRequest)base.Request;

		/// <inheritdoc/>
		TResult IRegisterToken<TResult>.Result => (TResult)base.Result;
	}
}
