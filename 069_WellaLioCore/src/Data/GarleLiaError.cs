/*
 * An error reported for a registration: a required non-empty message plus an optional numeric
 * code. It is serializable through ISerializable, with the private constructor reading back the
 * keys GetObjectData writes.
 */
using App.Text;
using System;
using System.Runtime.Serialization;

namespace WellaLio.Core.Data {
	[Serializable]
	public sealed class GarleLiaError : ISerializable {
		private readonly string _message;
		private readonly Int32? _code;


		private GarleLiaError(SerializationInfo info, StreamingContext context) {
			if (info == null)
				throw new ArgumentNullException(nameof(info));

			_message = info.GetString(nameof(Message));
			// The code is written and read as a nullable Int32, so a missing code comes back as
			// null.
			_code = (Int32?)info.GetValue(nameof(Code), typeof(Int32?));
		}
		public GarleLiaError(string message, Int32? code) {
			if (String.IsNullOrEmpty(message))
				throw new ArgumentException(StringTable.GetString089(), nameof(message));

			_message = message;
			_code = code;
		}


		#region Propreties

		public string Message {
			get { return _message; }
		}
		public Int32? Code {
			get { return _code; }
		}
		#endregion

		public bool HasCode(GarleLiaErrorCode code) {
			// Compares with the enum's numeric value; a null Code never matches.
			return Code == (Int32)code;
		}


		#region ISerializable members

		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null)
				throw new ArgumentNullException(nameof(info));

			info.AddValue(nameof(Message), Message);
			info.AddValue(nameof(Code), Code);
		}
		#endregion

		public override string ToString() {
			// Example: code 42 with the message "Timeout" gives "(42) Timeout". Without a code,
			// only the message is returned.
			if (Code.HasValue == false)
				return Message;
			return $"({Code}) {Message}";
		}
	}
}
