/*
 * Printer token carrying one content string, stored under a single key by Create and read back by
 * Content.
 */
using System.Collections.Generic;

namespace WellaLio.Core.Printing.Models
{
    /// <summary>Represents a QR code token.</summary>
    public sealed class QrCodeToken : Token
    {
        internal const string TypeName = "qr";
        private const string PARAM_CONTENT = "content";

        internal QrCodeToken(IReadOnlyDictionary<string, string> parameters)
            : base(TypeName, parameters)
        {
        }

        /// <summary>A QR code content.</summary>
        public string Content
        {
            // Returns null when the key is absent, for instance in a token parsed from text
            // without that parameter.
            get { return this.GetValueOrDefault(PARAM_CONTENT); }
        }

        /// <summary>Creates a new instance of class <see cref="QrCodeToken"/>.</summary>
        public static QrCodeToken Create(string content)
        {
            // The content is stored unchanged, null included.
            return new QrCodeToken(new Dictionary<string, string>
                                   {
                                       {PARAM_CONTENT, content},
                                   });
        }
    }
}
