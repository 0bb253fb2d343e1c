using System;
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.Core.Data;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
	/// <summary>
	/// A certificate to add to the certificate store: the key store (Base64 in <see cref="Data"/>),
	/// its type, the alias to store it under and the key store's password.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class CertificateDTO
	{
		[JsonProperty(Required = Required.Always)]
		public KeyStoreType KeyStoreType { get; set; }

		[JsonProperty(Required = Required.Always)]
		public string Alias { get; set; }

		[JsonProperty(Required = Required.Always)]
		public string Data { get; set; }

		[JsonProperty]
		public string Password { get; set; }

		public CertificateData CreateCertificateData()
		{
			// Runs before the decode below, which throws FormatException on input that is not
			// Base64.
			WellaLio.Core.Validation.Helpers.Validator.EnsureValidity<CertificateDTOValidator, CertificateDTO>(this);

			// The password is passed on as given and may be null, since no rule checks it.
			return new CertificateData(KeyStoreType, new CertificateAlias(Alias), Convert.FromBase64String(Data), Password);
		}
	}

	public sealed class CertificateDTOValidator : FluentValidator<CertificateDTO>
	{
		public CertificateDTOValidator()
		{
			RuleFor(m => m.KeyStoreType)
				.IsInEnum();

			RuleFor(m => m.Alias)
				.NotEmpty()
				.Must(CertificateAlias.IsValid);

			RuleFor(m => m.Data)
				.NotEmpty()
				.Must(BeBase64)
				.WithMessage("'{PropertyName}' must be Base64 encoded.");
		}

		/// <summary>
		/// Null passes here, so only NotEmpty reports a missing value. The buffer always fits,
		/// because Base64 decodes to at most three quarters of its length: 8 characters give at
		/// most 6 bytes.
		/// </summary>
		private static bool BeBase64(string data) =>
			data is null || Convert.TryFromBase64String(data, new byte[data.Length], out _);
	}

	/// <summary>
	/// A stored certificate: its alias and cash register, validity and serial number.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class CertificateInfoDTO
	{
		/// <summary>
		/// Lets the serializer create an empty instance.
		/// </summary>
		public CertificateInfoDTO()
		{
		}

		public CertificateInfoDTO(CertificateInfo certificateInfo)
		{
			if (certificateInfo == null)
				throw new ArgumentNullException(nameof(certificateInfo));

			// Alias and CashRegisterCode stay null when the certificate has none.
			Alias = certificateInfo.Alias?.ToString();
			CashRegisterCode = certificateInfo.CashRegisterCode?.ToString();
			IssueDate = certificateInfo.IssueDate;
			ExpirationDate = certificateInfo.ExpirationDate;
			SerialNumber = certificateInfo.SerialNumber;
			IsExpired = certificateInfo.IsExpired;
			IsAboutToExpire = certificateInfo.IsAboutToExpire;
			DaysToExpire = certificateInfo.DaysToExpire;
		}

		[JsonProperty]
		public string Alias { get; set; }

		[JsonProperty]
		public string CashRegisterCode { get; set; }

		[JsonProperty]
		public DateTime IssueDate { get; set; }

		[JsonProperty]
		public DateTime ExpirationDate { get; set; }

		[JsonProperty]
		public string SerialNumber { get; set; }

		[JsonProperty]
		public bool IsExpired { get; set; }

		[JsonProperty]
		public bool IsAboutToExpire { get; set; }

		[JsonProperty]
		public int DaysToExpire { get; set; }
	}
}
