using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

#nullable enable annotations

namespace WellaLio
{
    /// <summary>
    /// Represents the result of the verification of the license against the the operator's persistent and local storage.
    /// </summary>
    public sealed record LicenseVerificationResultStorage
    {
        /// <summary>
        /// Creates a new instance of the <see cref="LicenseVerificationResultStorage"/> record.
        /// </summary>
        /// <param name="isValid">Whether the license is valid for the specified feature.</param>
        public LicenseVerificationResultStorage(bool isValid, bool? isInCustomerWarranty = default, DateTimeRange? customerWarranty = default, IImmutableList<LicenseVerificationResultAlert>? alerts = default)
        {
            // Callers passing isInCustomerWarranty as true must also pass customerWarranty,
            // because the MemberNotNullWhen attribute lets readers skip the null check in that
            // case.
            IsValid = isValid;
            IsInCustomerWarranty = isInCustomerWarranty;
            CustomerWarranty = customerWarranty;
            Alerts = alerts;
        }

        /// <summary>
        /// Gets a <see langword="true"/> value whether the license is valid for the specified feature; otherwise, <see langword="false"/>.
        /// </summary>
        public bool IsValid { get; }

        /// <summary>
        /// Gets a <see langword="true"/> value whether the e-cashier was initialized during the license validity warranty period and whether the warranty has been applied.
        /// </summary>
        [MemberNotNullWhen(returnValue: true, nameof(CustomerWarranty))]
        public bool? IsInCustomerWarranty { get; }

        /// <summary>
        /// Gets whether the initialization (registration) of the e-cashier was performed during the validity period of the License,
        /// i.e. within the customer warranty period or <see langword="null"/> if there is no
        /// customer warranty that applies for this license.
        /// </summary>
        public DateTimeRange? CustomerWarranty { get; }

        /// <summary>
        /// Gets the alerts that have occurred during the verification, or <see langword="null"/> if no alerts have been set.
        /// </summary>
        public IImmutableList<LicenseVerificationResultAlert>? Alerts { get; }

        /// <summary>
        /// A null Alerts yields an empty sequence; only Error alerts are kept, filtered lazily on
        /// each enumeration.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<LicenseVerificationResultAlert> GetErrorAlerts()
            => Alerts?.Where(s => s.Type == LicenseVerificationResultAlertType.Error) ?? Enumerable.Empty<LicenseVerificationResultAlert>();

        /// <inheritdoc/>
        public override string ToString()
        {
            // Example: "LicenseVerificationResultStorage { IsValid = True, IsInCustomerWarranty =
            // , CustomerWarranty = , Alerts = }" when the optional values are null.
            System.Text.StringBuilder builder = new();

            builder.Append("LicenseVerificationResultStorage");
            builder.Append(" {");
            if (PrintMembers(builder))
                builder.Append(' ');
            builder.Append('}');

            return builder.ToString();
        }

        private bool PrintMembers(StringBuilder builder)
        {
#pragma warning disable BCL0030 // API controlled using the 'System.Runtime.CompilerServices.RuntimeHelpers.TryEnsureSufficientExecutionStack' feature switch
            // Throws InsufficientExecutionStackException rather than overflowing if nested
            // printing recurses too deeply.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
#pragma warning restore BCL0030 // API controlled using the 'System.Runtime.CompilerServices.RuntimeHelpers.TryEnsureSufficientExecutionStack' feature switch

            builder.Append("IsValid");
            builder.Append(" = ");
            builder.Append(IsValid.ToString());
            builder.Append(", ");

            builder.Append("IsInCustomerWarranty");
            builder.Append(" = ");
            // A null bool? prints as empty text; otherwise it prints "True" or "False".
            builder.Append(IsInCustomerWarranty.ToString());
            builder.Append(", ");

            builder.Append("CustomerWarranty");
            builder.Append(" = ");
            // A null range or alert list appends nothing.
            builder.Append((object?)CustomerWarranty);
            builder.Append(", ");

            builder.Append("Alerts");
            builder.Append(" = ");
            builder.Append((object?)Alerts);

            return true;
        }
    }
}
