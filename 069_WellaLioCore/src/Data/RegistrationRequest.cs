namespace WellaLio.Core.Data {
	using System;

	/// <summary>
	/// Represents Energy brane2 GarleLia registration request data object.
	/// </summary>
	public abstract class RegistrationRequest {
		/// <summary>
		/// Gets the registration request unique identifier.
		/// </summary>
		public Guid Id => guid;

		/// <summary>
		/// Gets the external unique identifier given by 3rd party.
		/// </summary>
		public ID ExternalId => id;

		/// <summary>
		/// Gets request context header.
		/// </summary>
		public RegistrationRequestHeader Header => registrationRequestHeader;

		/// <summary>
		/// Gets request context data/body.
		/// </summary>
		public RegistrationRequestData Data => registrationRequestData;

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationRequest"/>.
		/// </summary>
		/// <param name="id">Registration request unique identifier.</param>
		/// <param name="header">Reqistration header.</param>
		/// <param name="data">Registration data context.</param>
		protected RegistrationRequest(
			Guid id,
			RegistrationRequestHeader header,
			RegistrationRequestData data) : this(id, (ID)null, header, data) { }

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationRequest"/>.
		/// </summary>
		/// <param name="id">Registration request unique identifier.</param>
		/// <param name="externalId">An external identifier that acts as secondary registration request identifier. Can be null.</param>
		/// <param name="header">Reqistration header.</param>
		/// <param name="data">Registration data context.</param>
		/// <exception cref="ArgumentNullException"><paramref name="header"/> or <paramref name="data"/> is <c>null</c>.</exception>
		protected RegistrationRequest(
			Guid id,
			ID externalId,
			RegistrationRequestHeader header,
			RegistrationRequestData data) {
			// The Guid is stored as given, with no check against Guid.Empty.
			guid = id;
			// The external identifier is optional and may be null; the shorter constructor always
			// passes null here.
			this.id = externalId;
			// Header and data are required because callers read Header.UUID and Data without null
			// checks, for example when pairing records.
			registrationRequestHeader = header ?? throw new ArgumentNullException(nameof(header));
			registrationRequestData = data ?? throw new ArgumentNullException(nameof(data));
		}

		/// <summary>
		/// All parts are read-only, so a retry needs a new request object rather than a changed
		/// one.
		/// </summary>
		private readonly Guid guid;
		private readonly ID id;
		private readonly RegistrationRequestHeader registrationRequestHeader;
		private readonly RegistrationRequestData registrationRequestData;
	}
}
