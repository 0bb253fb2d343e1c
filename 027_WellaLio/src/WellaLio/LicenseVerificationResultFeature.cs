using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

#nullable enable annotations

namespace WellaLio
{
    /// <summary>
    /// Represents the result of the verification of online-validated feature.
    /// </summary>
    public sealed record LicenseVerificationResultFeature
    {
        /// <summary>
        /// Creates a new instance of the <see cref="LicenseVerificationResultFeature"/> record.
        /// </summary>
        /// <param name="sku">The feature (e.g. service) SKU.</param>
        /// <param name="isValid">Whether the license is valid for the specified feature.</param>
        public LicenseVerificationResultFeature(string sku, bool isValid, string? version = default, DateTimeRange? validity = default, IImmutableList<LicenseVerificationResultAlert>? alerts = default)
        {
            // Stored as given; a null Alerts means no alerts were set, which is distinct from an
            // empty list.
            Sku = sku;
            Version = version;
            IsValid = isValid;
            Validity = validity;
            Alerts = alerts;
        }

        /// <summary>
        /// Gets the feature (e.g. service) SKU.
        /// </summary>
        /// <remarks>
        /// A <i>feature</i> defined by the SKU is a e-cashier functionality or a capability.
        /// Examples include:
        /// <list type="bullet">
        /// <item>
        /// <c>smart-fiscalization-1.0.0</c> - Smart e-Cashier fiscalization feature.
        /// </item>
        /// </list>
        /// </remarks>
        public string Sku { get; }

        /// <summary>
        /// Gets the version (e.g. service) SKU.
        /// </summary>
        /// <remarks>
        /// A <i>feature</i> defined by the SKU is a e-cashier functionality or a capability.
        /// Examples include:
        /// <list type="bullet">
        /// <item>
        /// <c>smart-fiscalization-1.0.0</c> - e-Cashier fiscalization functionality.
        /// </item>
        /// </list>
        /// </remarks>
        public string? Version { get; }

        /// <summary>
        /// Gets a <see langword="true"/> value whether the license is valid for the specified feature; otherwise, <see langword="false"/>.
        /// </summary>
        public bool IsValid { get; }

        /// <summary>
        /// Gets the range of dates (validity period) that the license is valid for the specified feature, or <see langword="null"/> if undefined.
        /// </summary>
        public DateTimeRange? Validity { get; }

        /// <summary>
        /// Gets the alerts that have occurred during the verification, or <see langword="null"/> if no alerts have been set.
        /// </summary>
        public IImmutableList<LicenseVerificationResultAlert>? Alerts { get; }

        /// <summary>
        /// Never returns null: a null Alerts yields an empty sequence. The filter is lazy, runs
        /// again on each enumeration and keeps only Error alerts.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<LicenseVerificationResultAlert> GetErrorAlerts()
            => Alerts?.Where(s => s.Type == LicenseVerificationResultAlertType.Error) ?? Enumerable.Empty<LicenseVerificationResultAlert>();

        /// <inheritdoc/>
        public override string ToString()
        {
            // Example: "LicenseVerificationResultFeature { Sku = smart-fiscalization-1.0.0,
            // Version = , IsValid = True, Validity = , Alerts = }" when Version, Validity and
            // Alerts are null.
            var builder = new StringBuilder();

            builder.Append("LicenseVerificationResultFeature");
            builder.Append(" {");
            if (PrintMembers(builder))
                builder.Append(' ');
            builder.Append('}');

            return builder.ToString();
        }

        private bool PrintMembers(StringBuilder builder)
        {
#pragma warning disable BCL0030 // API controlled using the 'System.Runtime.CompilerServices.RuntimeHelpers.TryEnsureSufficientExecutionStack' feature switch
            // Throws InsufficientExecutionStackException rather than overflowing when nested
            // values such as alerts recurse while printing.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
#pragma warning restore BCL0030 // API controlled using the 'System.Runtime.CompilerServices.RuntimeHelpers.TryEnsureSufficientExecutionStack' feature switch

            builder.Append("Sku");
            builder.Append(" = ");
            // Casting to object selects Append(object); a null Sku or Version appends nothing.
            builder.Append((object?)Sku);
            builder.Append(", ");

            builder.Append("Version");
            builder.Append(" = ");
            builder.Append((object?)Version);
            builder.Append(", ");

            builder.Append("IsValid");
            builder.Append(" = ");
            // bool.ToString() yields "True" or "False".
            builder.Append(IsValid.ToString());
            builder.Append(", ");

            builder.Append("Validity");
            builder.Append(" = ");
            // Validity and Alerts print through their own ToString; null appends nothing.
            builder.Append((object?)Validity);
            builder.Append(", ");

            builder.Append("Alerts");
            builder.Append(" = ");
            builder.Append((object?)Alerts);

            return true;
        }
    }
}
