using System;
using System.Collections.Generic;

namespace WellaLio.Core.Printing
{
    /// <summary>
    /// E-mail settings kept as named string entries in the base options; each property reads and
    /// writes the entry named after it.
    /// </summary>
    public sealed class EmailPrintingOptions : PrintingOptions
    {
        public EmailPrintingOptions()
        {
        }

        public EmailPrintingOptions(EmailPrintingOptions options) : base(options)
        {
        }

        /// <summary>
        /// Lets CreateFrom read any options object's entries through the typed e-mail properties.
        /// </summary>
        private EmailPrintingOptions(IDictionary<string, string> options) : base(options)
        {
        }

        /// <summary>
        /// <para>A String value that contains a list of e-mail addresses of recipients separated by semicolons. </para>
        /// <para>This property is similar to <see cref="System.Net.Mail.MailMessage.To"/>.</para>
        /// </summary>
        public string To
        {
            get => GetValue(nameof(To));
            set => SetValue(nameof(To), value);
        }

        /// <summary id="MailAddress.DisplayName">
        /// A <see cref="System.String"/> value that contains the display name
        /// associated with an instance of the <see cref="System.Net.Mail.MailAddress"/> class.
        /// </summary>
        public string RecipientDisplayName
        {
            get => GetValueOrDefault(nameof(RecipientDisplayName));
            set => SetValue(nameof(RecipientDisplayName), value);
        }

        /// <summary>
        /// <para>A String that contains the subject line for this e-mail message.</para>
        /// <para>This property is similar to <see cref="System.Net.Mail.MailMessage.Subject"/>.</para>
        /// </summary>
        public string Subject
        {
            get => GetValueOrDefault(nameof(Subject));
            set => SetValue(nameof(Subject), value);
        }

        /// <summary>
        /// <para>A String that contains the body of this e-mail message.</para>
        /// <para>This property is similar to <see cref="System.Net.Mail.MailMessage.Body"/>.</para>
        /// </summary>
        public string Body
        {
            get => GetValueOrDefault(nameof(Body));
            set => SetValue(nameof(Body), value);
        }

        public static EmailPrintingOptions CreateFrom(PrintingOptions options)
        {
            if (options is null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            // Only these four entries reach the new instance; other entries of the source are not
            // copied.
            var tmpOptions = new EmailPrintingOptions(options.ToDictionary());
            return new EmailPrintingOptions()
            {
                To = tmpOptions.To,
                Subject = tmpOptions.Subject,
                Body = tmpOptions.Body,
                RecipientDisplayName = tmpOptions.RecipientDisplayName
            };
        }
    }
}
