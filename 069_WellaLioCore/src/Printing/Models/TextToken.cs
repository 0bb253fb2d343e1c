/*
 * Printer token for a line of receipt text: Create stores the text and, only when supplied, its
 * format and alignment, and the properties read them back, returning null for any optional value
 * that is absent or does not parse.
 */
using System;
using System.Collections.Generic;
using VatRates;
 using WellaLio.Core.Data;

namespace WellaLio.Core.Printing.Models
{
    /// <summary>Represents a text token.</summary>
    public sealed class TextToken : Token
    {
        internal const string TypeName = "text";
        private const string 
            PARAM_CONTENT = "content",
            PARAM_FORMAT = "format",
            PARAM_ALIGNMENT = "alignment";

        internal TextToken(IReadOnlyDictionary<string, string> parameters)
            : base(TypeName, parameters)
        {
        }

        /// <summary>A text content.</summary>
        public string Content
        {
            get { return this.GetValueOrDefault(PARAM_CONTENT); }
        }

        /// <summary>A text format.</summary>
        public TextFormats? Format
        {
            // Unlike LogoToken there is no fallback default, so callers must handle null.
            get { return this.TryGetEnumValue<TextFormats>(PARAM_FORMAT); }
        }

        /// <summary>A text alignment.</summary>
        public TextAlignment? Alignment
        {
            get { return this.TryGetEnumValue<TextAlignment>(PARAM_ALIGNMENT); }
        }

        /// <summary>Creates a new instance of class <see cref="TextToken"/>.</summary>
        public static TextToken Create(ReceiptText content, TextFormats? format = null, TextAlignment? alignment = null)
        {
            // ReferenceEquals checks for null without going through any == overload ReceiptText
            // may define.
            if (ReferenceEquals(content, null)) throw new ArgumentNullException(nameof(content));

            var parameters = new Dictionary<string, string>
                             {
                                 { PARAM_CONTENT, content.ToString() },
                             };
            if (format != null) parameters.Add(PARAM_FORMAT, ((int)format).ToInvariantString());
            // Format is written as integer text but alignment as its enum member name; both read
            // back because Enum.TryParse accepts either form.
            if (alignment != null) parameters.Add(PARAM_ALIGNMENT, alignment.ToString());

            return new TextToken(parameters);
        }
    }
}
