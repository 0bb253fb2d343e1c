/*
 * Defines a serializable certificate exception family that can record the ORPCode involved, plus
 * two subclasses whose default messages are built around that code or an alias. The base class
 * holds CashRegisterCode and round-trips it through serialization. The subclasses only add message
 * builders and static Create factories that pass the code both into the text and into the
 * property.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using static Messages.Strings;

namespace WellaLio
{
	[Serializable]
	public class CertificateException : Exception
	{
		/// <summary>
		/// Holds the default ORPCode value unless a constructor that takes a code was used.
		/// </summary>
		public ORPCode CashRegisterCode { get; }

		public CertificateException() { }
		public CertificateException(string message) : base(message) { }
		public CertificateException(string message, ORPCode cashRegisterCode) : base(message) { this.CashRegisterCode = cashRegisterCode; }
		public CertificateException(string message, Exception innerException) : base(message, innerException) { }
		public CertificateException(string message, ORPCode cashRegisterCode, Exception innerException) : base(message, innerException) { this.CashRegisterCode = cashRegisterCode; }
		/// <summary>
		/// The deserialization path reads the value under the same key GetObjectData writes and
		/// converts it back with an explicit string-to-ORPCode cast. A null info is rejected before
		/// any read.
		/// </summary>
		protected CertificateException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			if (info is null)
				throw new ArgumentNullException(InfoParameterName());

			this.CashRegisterCode = (ORPCode)info.GetString(CashRegisterCodeKey());
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info is null)
				throw new ArgumentNullException(InfoParameterName());

			// The base data goes in first so the message, inner exception and the rest are stored
			// alongside the code.
			base.GetObjectData(info, context);

			info.AddValue(CashRegisterCodeKey(), CashRegisterCode);
		}
	}

	[Serializable]
	public class CertificateExpiredException : CertificateException
	{
		/// <summary>
		/// A parameterless instance gets the generic expired text, because Message is called with
		/// its default null.
		/// </summary>
		public CertificateExpiredException() : this(Message()) { }
		public CertificateExpiredException(string message) : base(message) { }
		public CertificateExpiredException(string message, ORPCode cashRegisterCode) : base(message, cashRegisterCode) { }
		public CertificateExpiredException(string message, Exception innerException) : base(message, innerException) { }
		public CertificateExpiredException(string message, ORPCode cashRegisterCode, Exception innerException) : base(message, cashRegisterCode, innerException) { }
		protected CertificateExpiredException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public override void GetObjectData(SerializationInfo info, StreamingContext context) =>
			base.GetObjectData(info, context);

		/// <summary>
		/// A null code gives the fixed text. Otherwise the code is wrapped in a prefix and suffix.
		/// Only the Create factories pass a code here.
		/// </summary>
		private static string Message(ORPCode? s = default) =>
			s is null ? CertificateExpiredMessage() : $"{CertificateExpiredPrefix()}{s}{CertificateExpiredSuffix()}";

		public static CertificateExpiredException Create(ORPCode cashRegisterCode) =>
			new CertificateExpiredException(Message(cashRegisterCode), cashRegisterCode);

		/// <summary>
		/// The string is converted to ORPCode twice, once for the message and once for the
		/// property, so both show the same converted value.
		/// </summary>
		public static CertificateExpiredException Create(string cashRegisterCode, Exception innerException) =>
			new CertificateExpiredException(Message((ORPCode)cashRegisterCode), (ORPCode)cashRegisterCode, innerException);
	}

	[Serializable]
	public class CertificateNotFoundException : CertificateException
	{
		public CertificateNotFoundException() : this(Message()) { }
		public CertificateNotFoundException(string message) : base(message) { }
		/// <summary>
		/// The alias string is cast to ORPCode and stored in CashRegisterCode, so the alias is read
		/// back through that property.
		/// </summary>
		public CertificateNotFoundException(string message, string alias) : base(message, (ORPCode)alias) { }
		public CertificateNotFoundException(string message, Exception innerException) : base(message, innerException) { }
		public CertificateNotFoundException(string message, string alias, Exception innerException) : base(message, (ORPCode)alias, innerException) { }
		protected CertificateNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public override void GetObjectData(SerializationInfo info, StreamingContext context) =>
			base.GetObjectData(info, context);

		/// <summary>
		/// Takes the raw alias string rather than an ORPCode, so the message shows the alias
		/// exactly as the caller gave it.
		/// </summary>
		private static string Message(string? s = default) =>
			s is null ? CertificateNotFoundMessage() : $"{CertificateNotFoundPrefix()}{s}{CertificateNotFoundSuffix()}";

		public static CertificateNotFoundException Create(string alias) =>
			new CertificateNotFoundException(Message(alias), alias);

		public static CertificateNotFoundException Create(string alias, Exception innerException) =>
			new CertificateNotFoundException(Message(alias), alias, innerException);
	}
}
