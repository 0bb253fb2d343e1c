namespace WellaLio.Core.Data {
	using System;

	/// <summary>
	/// Represents Energy brane2 GarleLia <see cref="RegistrationResult"/> header data object.
	/// </summary>
	public sealed class RegistrationResultHeader {
		/// <summary>
		/// Gets time of registration process in brane2
		/// </summary>
		public DateTimeOffset ProcessDate => processDate;

		/// <summary>
		/// Response UUID created by a brane2
		/// </summary>
		public Guid UUID => uuid;

		/// <summary>
		/// UUID of the request being answered
		/// </summary>
		public Guid RequestUUID => requestUuid;

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationResultHeader"/>.
		/// </summary>
		/// <param name="processDate">Time of registration process in brane2.</param>
		/// <param name="uuid">Response UUID created by a brane2</param>
		/// <param name="requestUuid">UUID of the request being answered</param>
		public RegistrationResultHeader(DateTimeOffset processDate, Guid uuid, Guid requestUuid) {
			// No check ties RequestUUID to any request here; matching the answered request is left
			// to the caller.
			this.processDate = processDate;
			// Both UUIDs are stored as given, so an empty Guid is accepted.
			this.uuid = uuid;
			this.requestUuid = requestUuid;
		}

		private readonly DateTimeOffset processDate;
		private readonly Guid uuid;
		private readonly Guid requestUuid;
	}
}
