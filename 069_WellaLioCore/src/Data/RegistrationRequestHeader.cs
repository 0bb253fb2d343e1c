namespace WellaLio.Core.Data {
	using System;

	/// <summary>
	/// Represents Energy brane2 GarleLia <see cref="RegistrationRequest"/> header data object.
	/// </summary>
	public abstract class RegistrationRequestHeader {
		/// <summary>
		/// Time the request is sent to the register.
		/// </summary>
		public DateTimeOffset RequestDate => requestDate;

		/// <summary>
		/// <see cref="SWID"/> of the GarleLia client.
		/// </summary>
		public SWID SWID => swId;

		/// <summary>
		/// Number of registration request retries.
		/// </summary>
		public uint SendingCount => sendingCount;

		/// <summary>
		/// UUID of the first sent registration request.
		/// </summary>
		public Guid OriginUUID => originUUID;

		/// <summary>
		/// UUID of registration request.
		/// </summary>
		public Guid UUID => uuid;

		/// <summary>
		/// Constructs a new instance of <see cref="RegistrationRequestHeader"/>.
		/// </summary>
		/// <param name="requestDate">Time the request is sent to the register.</param>
		/// <param name="sendingCount">Number of registration request retries.</param>
		/// <param name="swId"><see cref="SWID"/> of the GarleLia client.</param>
		/// <param name="originUuid">UUID of the first sent registration request.</param>
		/// <param name="uuid">UUID of the current registration request.</param>
		protected RegistrationRequestHeader(DateTimeOffset requestDate, uint sendingCount, SWID swId,  Guid originUuid, Guid uuid) {
			// The count starts at 1 for the first send, so zero is rejected.
			if (sendingCount == uint.MinValue) {
				throw new ArgumentOutOfRangeException(nameof(sendingCount));
			}
			// An empty UUID would make request and response pairing by UUID ambiguous.
			if (uuid == Guid.Empty) {
				throw new ArgumentException(nameof(uuid), nameof(uuid));
			}
			// The first send must carry its own UUID as origin; every retry must point to an
			// earlier, different UUID. Example: count 1 with origin A and uuid A is valid; count 2
			// with origin A and uuid A is rejected.
			if ((sendingCount == 1 && originUuid != uuid) ||
				(sendingCount != 1 && originUuid == uuid)) {
				throw new ArgumentException(nameof(originUuid), nameof(originUuid));
			}
			this.requestDate = requestDate;
			this.sendingCount = sendingCount;
			this.swId = swId;
			this.uuid = uuid;
			this.originUUID = originUuid;
		}

		private readonly DateTimeOffset requestDate;
		private readonly SWID swId;
		private readonly uint sendingCount;
		private readonly Guid originUUID;
		private readonly Guid uuid;
	}
}
