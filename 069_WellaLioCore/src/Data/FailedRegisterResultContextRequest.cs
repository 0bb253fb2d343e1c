/*
 * Records which request failed (cash register code, request ID, external ID and origin UUID) and
 * serializes these values as strings. The two public constructors read from the two request types.
 * Only the RegistrationRequest one takes an origin UUID, from the request header.
 */
using System;
using System.Runtime.Serialization;

namespace WellaLio.Core.Data {
	[Serializable]
	public sealed class FailedRegisterResultContextRequest : ISerializable {
		private readonly ORPCode _cashRegisterCode;
		private readonly Guid _id;
		private readonly ID _externalId;
		private readonly Guid _originUUID;



		public FailedRegisterResultContextRequest(RegistrationRequest request) {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            // request.Data and request.Header must not be null here, or dereferencing them throws.
            _cashRegisterCode = request.Data.CashRegisterCode;
			_id = request.Id;
			_externalId = request.ExternalId;
			_originUUID = request.Header.OriginUUID;
		}
		public FailedRegisterResultContextRequest(RegisterResultRequest request) {
			if (request == null)
				throw new ArgumentNullException(nameof(request));

			_cashRegisterCode = request.Data.CashRegisterCode;
			_id = request.Id;
			_externalId = request.ExternalId;
		}


		#region Prroperties

		public ORPCode CashRegisterCode {
			get { return _cashRegisterCode; }
		}
		public Guid Id {
			get { return _id; }
		}
		public ID ExternalId {
			get { return _externalId; }
		}
		public Guid OriginUUID {
			get { return _originUUID; }
		}
		#endregion


		#region Deserialization members

        private FailedRegisterResultContextRequest(SerializationInfo info, StreamingContext context) {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // Each value is rebuilt from the string GetObjectData wrote: the codes through their
            // explicit string conversions, and the GUIDs through Guid.Parse. Guid.Parse accepts
            // the default format that Guid.ToString writes.
            _cashRegisterCode = (ORPCode)info.GetString(nameof(CashRegisterCode));
			_id = Guid.Parse(info.GetString(nameof(Id)));
			_externalId = (ID)info.GetString(nameof(ExternalId));
			_originUUID = Guid.Parse(info.GetString(nameof(OriginUUID)));
		}
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null)
				throw new ArgumentNullException(nameof(info));

			info.AddValue(nameof(CashRegisterCode), CashRegisterCode.ToString());
			info.AddValue(nameof(Id), Id.ToString());
			// ExternalId may be null, in which case null is stored under its key.
			info.AddValue(nameof(ExternalId), ExternalId?.ToString());
			info.AddValue(nameof(OriginUUID), OriginUUID.ToString());
		}
		#endregion
	}
}
