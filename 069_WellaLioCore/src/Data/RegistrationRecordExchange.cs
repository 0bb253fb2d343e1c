namespace WellaLio.Core.Data {
	using System;
	using WellaLio.Core.Data.Records;

	/// <summary>
	/// Represents exchange of request and response data between GarleLia client and brane2.
	/// </summary>
	public abstract class RegistrationRecordExchange {
		/// <summary>
		/// Represents GarleLia client request.
		/// </summary>
		public RegistrationRequestRecord RequestRecord => requestRecord;

		/// <summary>
		/// Represents brane2 server response to the <see cref="RegistrationExchange.Request"/>.
		/// </summary>
		public RegistrationResponseRecord ResponseRecord => responseRecord;

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationRecordExchange"/>.
		/// </summary>
		/// <param name="requestRecord">A store of registration requests.</param>
		protected RegistrationRecordExchange(RegistrationRequestRecord requestRecord) {
			// A request record is mandatory; every constructor chains here first, so the null
			// check runs before any response matching.
			this.requestRecord = requestRecord ?? throw new ArgumentNullException(nameof(requestRecord));
		}

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationRecordExchange"/>.
		/// </summary>
		/// <param name="requestRecord">A store of registration requests.</param>
		/// <param name="responseRecord">A store of registration responses.</param>
		protected RegistrationRecordExchange(RegistrationRequestRecord requestRecord, RegistrationResponseRecord responseRecord) : this(requestRecord) {
			// A response record is accepted only if it answers this request: its request UUID must
			// equal the request header's UUID. A null response skips the check and leaves the
			// exchange unanswered.
			if (responseRecord != default(RegistrationResponseRecord) && requestRecord.Request.Header.UUID != responseRecord.Request.UUID) {
				throw new ArgumentException(nameof(responseRecord), nameof(responseRecord.Request));
			}
			this.responseRecord = responseRecord;
		}

		/// <summary>
		/// Converts this <see cref="RegistrationExchange"/> to a <see cref="RegisterResult"/>.
		/// </summary>
		/// <returns>A <see cref="RegisterResult"/>.</returns>
		public abstract RegisterResult ToRegisterResult();

		/// <summary>
		/// Converts this <see cref="RegistrationRecordExchange"/> to a <see cref="RegistrationExchange"/>.
		/// </summary>
		/// <returns>A <see cref="RegistrationExchange"/>.</returns>
		public abstract RegistrationExchange ToRegistrationExchange();

		/// <summary>
		/// Both records are read-only after construction, so the UUID pairing checked above holds
		/// for the lifetime of the exchange.
		/// </summary>
		private readonly RegistrationRequestRecord requestRecord;
		private readonly RegistrationResponseRecord responseRecord;
	}
}
