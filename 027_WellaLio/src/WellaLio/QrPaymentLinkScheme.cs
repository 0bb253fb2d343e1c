/*
 * Identifies a payment-link format by provider and version. Versions compare case-insensitively in
 * both Equals and GetHashCode, which keeps the two consistent. Static schemes register into a
 * lock-guarded set when the type initializes, and GetAll returns a snapshot of that set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;


namespace WellaLio
{
	[DebuggerDisplay("{Provider} {Version}")]
	public readonly record struct QrPaymentLinkScheme : IEquatable<QrPaymentLinkScheme>
	{
		public QrPaymentLinkScheme(QrPaymentLinkSchemeProvider provider, string version)
		{
			Provider = provider;
			Version = version;
		}

		public QrPaymentLinkSchemeProvider Provider { get; }
		public string Version { get; }

		public override int GetHashCode()
		{
			var hash = new HashCode();
			hash.Add(Provider);
			hash.Add(Version, VersionComparer);

			return hash.ToHashCode();
		}

		public bool Equals(QrPaymentLinkScheme other) => Equals(this, other);

		public static bool Equals(QrPaymentLinkScheme left, QrPaymentLinkScheme right) => left.Provider == right.Provider && VersionComparer.Equals(left.Version, right.Version);

		/// <summary>
		/// These fields must stay declared above PaymeVersion2Point0. Static initializers run in
		/// text order, and Register needs both the set and the comparer used by GetHashCode to be
		/// assigned already.
		/// </summary>
		private static readonly ISet<QrPaymentLinkScheme> registeredSchemes = new HashSet<QrPaymentLinkScheme>();
		private static readonly StringComparer VersionComparer = StringComparer.OrdinalIgnoreCase;

		private static QrPaymentLinkScheme Register(QrPaymentLinkSchemeProvider provider, string version)
		{
			lock (registeredSchemes)
			{
				var scheme = new QrPaymentLinkScheme(provider, version);
				registeredSchemes.Add(scheme);

				return scheme;
			}
		}

		public static QrPaymentLinkScheme PaymeVersion2Point0 { get; } = Register(QrPaymentLinkSchemeProvider.Payme, ExpressionNames.Strings.HB());

		public static IList<QrPaymentLinkScheme> GetAll()
		{
			lock (registeredSchemes)
			{
				// Returns a copy made under the lock, so callers can enumerate or change it
				// without touching the registry.
				return registeredSchemes.ToList();
			}
		}
	}
}
