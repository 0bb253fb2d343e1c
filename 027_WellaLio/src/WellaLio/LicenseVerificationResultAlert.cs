using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Linq;
using CommunityToolkit.Diagnostics;

#nullable enable annotations

namespace WellaLio
{
    /// <summary>
    /// Represents an alert that has occurred during the verification process.
    /// </summary>
    /// <remarks>
    /// Each alert consists of a formatted message that usually describes
    /// a condition or a state of the verification process tat has occurred.
    /// Also, the message contains a call to action which can be performed to remediate the issue 
    /// or to acquire a valid license.
    /// </remarks>
    public sealed record LicenseVerificationResultAlert
    {
        /// <summary>
        /// Shorthand for an Error alert; the remaining arguments are passed through unchanged.
        /// </summary>
        internal static LicenseVerificationResultAlert CreateError(string message, int? code = default, int? priority = default, LicenseVerificationResultAlertCallToAction? callToAction = default)
            => new(type: LicenseVerificationResultAlertType.Error, message, code, priority, callToAction);

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseVerificationResultAlert" /> class.
        /// </summary>
        public LicenseVerificationResultAlert(LicenseVerificationResultAlertType type, string message, int? code = default, int? priority = default, LicenseVerificationResultAlertCallToAction? callToAction = default)
        {
            // Values are stored as given; nothing here validates the message, code or priority.
            Type = type;
            Message = message;
            Code = code;
            Priority = priority;
            CallToAction = callToAction;
        }

        /// <summary>
        /// Gets the severity type of the alert.
        /// </summary>
        /// <remarks>
        /// Marks as <see cref="LicenseVerificationResultAlertType.Info"/> an alert that simply provide
        /// an informational message; as <see cref="LicenseVerificationResultAlertType.Warning"/>
        /// an alert that warns about an impeding but not immediate issue; and as <see cref="LicenseVerificationResultAlertType.Error"/> 
        /// an alert that indicates that the subject (metadata) is in a critical condition that must be be remediated.
        /// </remarks>
        public LicenseVerificationResultAlertType Type { get; }

        /// <summary>
        /// Gets the formatted alert message.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Gets the alert message code as defined by garleLia, or null if garleLia has not defined a code for this alert.
        /// </summary>
        public int? Code { get; }

        /// <summary>
        /// Get the alert message priority, or <see langword="null"/> if not defined.
        /// </summary>
        public int? Priority { get; }

        /// <summary>
        /// Gets or sets the call to action for this alert, if any.
        /// </summary>
        public LicenseVerificationResultAlertCallToAction? CallToAction { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Produces, for example, "LicenseVerificationResultAlert { Type = Error, Message =
            // Expired, Code = 5, Priority = , CallToAction = }" when Priority and CallToAction are
            // null.
            var builder = new StringBuilder();

            builder.Append("LicenseVerificationResultAlert");
            builder.Append(" {");
            // PrintMembers always returns true, so a space always precedes the closing brace.
            if (this.PrintMembers(builder))
                builder.Append(' ');
            builder.Append('}');

            return builder.ToString();
        }

        private bool PrintMembers(StringBuilder builder)
        {
#pragma warning disable BCL0030 // API controlled using the 'System.Runtime.CompilerServices.RuntimeHelpers.TryEnsureSufficientExecutionStack' feature switch
            // Throws InsufficientExecutionStackException instead of overflowing the stack if
            // printing nested values recurses too deeply.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
#pragma warning restore BCL0030 // API controlled using the 'System.Runtime.CompilerServices.RuntimeHelpers.TryEnsureSufficientExecutionStack' feature switch

            builder.Append("Type");
            builder.Append(" = ");
            builder.Append(Type.ToString());
            builder.Append(", ");

            builder.Append("Message");
            builder.Append(" = ");
            // The object cast selects Append(object); a null message appends nothing.
            builder.Append((object?)Message);
            builder.Append(", ");

            builder.Append("Code");
            builder.Append(" = ");
            // A null Code prints as empty text, because Nullable<int>.ToString() returns "" when
            // there is no value.
            builder.Append(Code.ToString());
            builder.Append(", ");

            builder.Append("Priority");
            builder.Append(" = ");
            builder.Append(Priority.ToString());
            builder.Append(", ");

            builder.Append("CallToAction");
            builder.Append(" = ");
            // The call-to-action class has no ToString override, so this prints its full type
            // name, or nothing when null.
            builder.Append((object?)CallToAction);

            return true;
        }
    }

    /// <summary>
    /// Immutable name and URL pair; the constructor guarantees a non-empty name and a non-null URL.
    /// </summary>
    public sealed class LicenseVerificationResultAlertCallToAction
    {
        private readonly string _name;
        private readonly Uri _url;

        public LicenseVerificationResultAlertCallToAction(string name, Uri url)
        {
            // Guard throws ArgumentNullException for null and ArgumentException for an empty name,
            // reporting "Name" or "Url" as the parameter.
            Guard.IsNotNullOrEmpty(name, "Name");
            Guard.IsNotNull(url, "Url");

            _name = name;
            _url = url;
        }

        public string Name => _name;
        public Uri Url => _url;
    }
}
