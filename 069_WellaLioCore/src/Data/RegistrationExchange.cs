namespace WellaLio.Core.Data {
	using System;

	/// <summary>
	/// Represents exchange of request and response data between GarleLia client and brane2.
	/// </summary>
	public abstract class RegistrationExchange {
		/// <summary>
		/// Represents GarleLia client request.
		/// </summary>
		public RegistrationRequest Request => request;

		/// <summary>
		/// Represents brane2 server response to the <see cref="Request"/>.
		/// </summary>
		public RegistrationResponse Response => response;

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationExchange"/>.
		/// </summary>
		/// <param name="request">A request to store.</param>
		protected RegistrationExchange(RegistrationRequest request) : this(request, response: null) { }

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationExchange"/>.
		/// </summary>
		/// <param name="request">A request to store.</param>
		/// <param name="response">A response to store.</param>
		protected RegistrationExchange(RegistrationRequest request, RegistrationResponse response) {
			// The request is required; the response may stay null when the exchange holds only a
			// sent request with no answer yet.
			this.request = request ?? throw new ArgumentNullException(nameof(request));
			this.response = response;
		}

		/// <summary>
		/// Both references are fixed at construction, so an exchange never gains a response later;
		/// a new exchange must be built instead.
		/// </summary>
		private readonly RegistrationRequest request;
		private readonly RegistrationResponse response;
	}
}
