/*
 * Snapshot of a certificate's alias, cash register code, validity dates, serial number and expiry
 * state for a given moment. Everything is computed once in the constructor and never recalculated.
 */
using System;

namespace WellaLio.Core.Data {
	public sealed class CertificateInfo {
		private readonly CertificateAlias _alias;
		private readonly ORPCode _cashRegisterCode;
		private readonly DateTime _issueDate;
		private readonly DateTime _expirationDate;
		private readonly string _serialNumber;
		private readonly bool _isExpired;
		private readonly int _daysToExpire;

		/// <summary>
		/// A certificate with fewer days than this left is about to expire.
		/// </summary>
		public const int AboutToExpireDaysThreshold = 30;


		public CertificateInfo(Certificate certificate, DateTimeOffset now) {
			if (certificate == null)
				throw new ArgumentNullException(nameof(certificate));

			_alias = certificate.Alias;
			_cashRegisterCode = certificate.CashRegisterCode;
			_issueDate = certificate.X509Certificate2.NotBefore;
			_expirationDate = certificate.X509Certificate2.NotAfter;
			_serialNumber = certificate.X509Certificate2.SerialNumber;
			_isExpired = certificate.IsExpired(now);
			// Whole days left until NotAfter, rounded down; NotAfter is converted to UTC so it
			// matches now. Example: 10.7 days left gives 10, and a certificate that expired 0.3
			// days ago gives -0.3, floored to -1.
			_daysToExpire = (int)Math.Floor((_expirationDate.ToUniversalTime() - now.UtcDateTime).TotalDays);
		}


		#region Properties

		public CertificateAlias Alias {
			get { return _alias; }
		}
		public ORPCode CashRegisterCode {
			get { return _cashRegisterCode; }
		}
		public DateTime IssueDate {
			get { return _issueDate; }
		}
		public DateTime ExpirationDate {
			get { return _expirationDate; }
		}
		public string SerialNumber {
			get { return _serialNumber; }
		}
		public bool IsExpired {
			get { return _isExpired; }
		}
		public int DaysToExpire {
			get { return _daysToExpire; }
		}
		public bool IsAboutToExpire {
			// An expired certificate is never about to expire. With the threshold of 30, 29 days
			// left gives true and 30 gives false.
			get { return !_isExpired && _daysToExpire < AboutToExpireDaysThreshold; }
		}
		#endregion
	}
}
