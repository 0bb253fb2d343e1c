/*
 * Holds the recipient address, optional display name, subject and body for sending printed output
 * by email. ToString wraps the text from PrintMembers in "EmailPrintingOptions { ... }".
 * PrintMembers lets the base record write its members first, then appends each property of its
 * own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using CommunityToolkit.Diagnostics;

#nullable enable annotations

namespace WellaLio
{
    public sealed record EmailPrintingOptions : PrintingOptions
    {
        /// <inheritdoc/>
        public EmailPrintingOptions(EmailAddress to) => To = to;

        /// <inheritdoc/>
        public EmailAddress To { get; init; }

        /// <inheritdoc/>
        public string? RecipientDisplayName { get; init; }

        /// <inheritdoc/>
        public string? Subject { get; init; }

        /// <inheritdoc/>
        public string? Body { get; init; }

        /// <inheritdoc/>
        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.Append(nameof(EmailPrintingOptions));
            builder.Append(" {");
            if (this.PrintMembers(builder))
                builder.Append(' ');
            builder.Append('}');

            return builder.ToString();
        }

        protected override bool PrintMembers(StringBuilder builder)
        {
            // The ", " goes in only when the base reports that it wrote something, so the output
            // never starts with a stray separator.
            if (base.PrintMembers(builder))
                builder.Append(", ");

            builder.Append(nameof(this.To));
            builder.Append(" = "); builder.Append(this.To.ToString());
            builder.Append(", ");

            builder.Append(nameof(this.RecipientDisplayName));
            // Null is written as an empty string, so null and "" print the same. With only Subject
            // "Hi" set, the tail reads "RecipientDisplayName = , Subject = Hi, Body =  }".
            builder.Append(" = "); builder.Append(this.RecipientDisplayName ?? string.Empty);
            builder.Append(", ");

            builder.Append(nameof(this.Subject));
            builder.Append(" = "); builder.Append(this.Subject ?? string.Empty);
            builder.Append(", ");

            builder.Append(nameof(this.Body));
            builder.Append(" = "); builder.Append(this.Body ?? string.Empty);

            // Always returns true, so ToString adds the space before the closing brace.
            return true;
        }
    }
}
