using System;
using System.Runtime.CompilerServices;

using System.Security.Cryptography;
using Microsoft.Extensions.Primitives;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using System.Security.Cryptography.X509Certificates;
using Assertions;
using Messages;
using WellaLio;
using VatRates;

namespace Annotations
{
	/// <summary>
	/// Defines some <see cref="X500DistinguishedName"/> class extension methods.
	/// </summary>
	internal static class DistinguishedNameExtensions
	{
		#region Public Methods
		
		/// <summary>
		/// Gets the distinguished name parts.
		/// </summary>
		/// <param name="this">the certificate subject</param>
		public static DistinguishedNameParts GetDistinguishedNameParts(this X500DistinguishedName @this) {
			// Throws when the OU is missing or does not match the expected pattern, so callers
			// that can handle its absence should use the Try form.
			if (!@this.TryGetDistinguishedNameParts(out var dic)) {
				throw new InvalidOperationException(Strings.aA());
			}
			return dic;
		}

		/// <summary>
		/// Gets the distinguished name parts from the OU (organization unit).
		/// </summary>
		/// <param name="this">the certificate subject</param>
		/// <param name="dic">the distinguished name parts</param>
		public static bool TryGetDistinguishedNameParts(this X500DistinguishedName @this, [NotNullWhen(true)] out DistinguishedNameParts? dic) {
			if (@this.TryGetOrganizationUnit(out var e)) {
				// The match is unanchored unless the pattern anchors itself, so the identifier can
				// come from anywhere inside the OU.
				var m = Regex.Match(e, Strings.aa());
				if (m.Success) {
					// Only capture group 1 is used, so the pattern must define at least one group.
					dic = new DistinguishedNameParts(m.Groups[1].Value);
					return true;
				}
			}
			dic = null;
			return false;
		}

		/// <summary>
		/// Gets the OU (organization unit).
		/// </summary>
		/// <param name="this">the certificate subject</param>
		/// <param name="organizationUnit">the OU</param>
		public static bool TryGetOrganizationUnit(this X500DistinguishedName @this, [NotNullWhen(true)] out string? organizationUnit) {
			if (@this == null) {
				throw new ArgumentNullException(Strings.Y());
			}
			// The parameter is checked here instead of in TryGetDistinguishedNameParts, so a null
			// subject throws ArgumentNullException from there as well.
			return @this.TryGetValue(OidRegistry.FourthOid, out organizationUnit);
		}

		/// <summary>
		/// Gets the CN (common name).
		/// </summary>
		/// <param name="this">the certificate subject</param>
		/// <param name="commonName">the CN</param>
		public static bool TryGetCommonName(this X500DistinguishedName @this, [NotNullWhen(true)] out string? commonName) {
			if (@this == null) {
				throw new ArgumentNullException(Strings.Y());
			}
			// The second lookup runs only when the first OID is absent. If both are present, the
			// first OID wins.
			return @this.TryGetValue(OidRegistry.FirstOid, out commonName) || @this.TryGetValue(OidRegistry.CertificateOids, out commonName);
		}

		public static bool TryGetValue(this X500DistinguishedName @this, Oid oid, [NotNullWhen(true)] out string? result) {
			if (@this.TryGetValue(oid, out StringValues v)) {
				// StringValues.ToString joins several values with commas, so a repeated attribute
				// comes back as one comma-separated string.
				result = v.ToString();
				return true;
			}
			result = null;
			return false;
		}

		/// <summary>
		/// Gets the value associated with the specified X509 key.
		/// </summary>
		/// <param name="this">the certificate subject</param>
		/// <param name="oid">the X509 key</param>
		/// <param name="result">when this method returns, contains the value associated with the specified X509 key, if the key is found; otherwise, <see cref="StringValues.Empty"/>.</param>
		/// <returns><c>true</c> if X509 key is found; otherwise, <c>false</c>.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="this"/> is <c>null</c></exception>
		public static bool TryGetValue(this X500DistinguishedName @this, Oid oid, out StringValues result) {
			if (@this == null) {
				throw new ArgumentNullException(Strings.Y());
			}
			// The subject Name text is parsed again on every call. Nothing is cached.
			if (CertificateClaims.b(@this.Name).A(oid, out StringValues v)) {
				// Copies the values into a new array so the result does not share storage with the
				// parsed claims.
				result = new StringValues(v.ToArray());
				return true;
			}
			result = StringValues.Empty;
			return false;
		}
		
		#endregion
	}
	
}
