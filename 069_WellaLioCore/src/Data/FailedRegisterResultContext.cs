/*
 * Pairs the request of a failed registration with the error returned for it; both are required.
 * Serialization goes through ISerializable: GetObjectData writes each value under its property
 * name, and the private constructor reads the same names back, so the keys on both sides must
 * match.
 */
using System;
using System.Runtime.Serialization;

namespace WellaLio.Core.Data {
	[Serializable]
	public sealed class FailedRegisterResultContext : ISerializable {
		private readonly FailedRegisterResultContextRequest _request;
		private readonly GarleLiaError _error;


		public FailedRegisterResultContext(FailedRegisterResultContextRequest request, GarleLiaError error) {
			_request = request ?? throw new ArgumentNullException(nameof(request));
			_error = error ?? throw new ArgumentNullException(nameof(error));
		}


		#region Deserialize members

		private FailedRegisterResultContext(SerializationInfo info, StreamingContext context) {
			if (info == null)
				throw new ArgumentNullException(nameof(info));

			// The types passed here must match the values GetObjectData stored, or the casts fail.
			_request = (FailedRegisterResultContextRequest)info.GetValue(nameof(Request), typeof(FailedRegisterResultContextRequest));
			_error = (GarleLiaError)info.GetValue(nameof(Error), typeof(GarleLiaError));
		}
		#endregion

		public FailedRegisterResultContextRequest Request {
			get { return _request; }
		}
		public GarleLiaError Error {
			get { return _error; }
		}


		#region ISerializable members

		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null)
				throw new ArgumentNullException(nameof(info));

			info.AddValue(nameof(Request), Request);
			info.AddValue(nameof(Error), Error);
		}
		#endregion
	}
}
