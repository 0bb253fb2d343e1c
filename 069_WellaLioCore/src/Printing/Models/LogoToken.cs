/*
 * Printer token for a stored logo: Create writes address, size and alignment as text into the
 * parameter map, and the properties read them back from it, each falling back to a default when
 * the key is missing or does not parse.
 */
using System.Collections.Generic;
using VatRates;
 using WellaLio.Core;

namespace WellaLio.Core.Printing.Models
{
    /// <summary>Represents a logo token.</summary>
    public sealed class LogoToken : Token
    {
        internal const string TypeName = "logo";
        private const string
            PARAM_ADDRESS = "address",
            PARAM_SIZE = "size",
            PARAM_ALIGNMENT = "alignment";

        internal LogoToken(IReadOnlyDictionary<string, string> parameters)
            : base(TypeName, parameters)
        {
        }

        /// <summary>A logo address.</summary>
        public int Address
        {
            // A missing or non-integer address yields 1.
            get { return this.GetIntValueOrDefault(PARAM_ADDRESS) ?? 1; }
        }

        /// <summary>A logo size.</summary>
        public LogoSize Size
        {
            // Enum.TryParse ignores case and accepts both member names and integer text, so the
            // numeric values written by Create round-trip; a failed parse gives the enum's zero
            // value.
            get { return this.TryGetEnumValue<LogoSize>(PARAM_SIZE) ?? default; }
        }

        /// <summary>A text alignment.</summary>
        public TextAlignment Alignment
        {
            // A missing alignment means centered.
            get { return this.TryGetEnumValue<TextAlignment>(PARAM_ALIGNMENT) ?? TextAlignment.Center; }
        }

        /// <summary>Creates a new instance of class <see cref="LogoToken"/>.</summary>
        public static LogoToken Create(int address, LogoSize size = LogoSize.Normal, TextAlignment alignment = TextAlignment.Center)
        {
            return new LogoToken(new Dictionary<string, string>
                                 {
                                     {PARAM_ADDRESS, address.ToInvariantString()},
                                     {PARAM_SIZE, ((int)size).ToInvariantString()},
                                     {PARAM_ALIGNMENT, ((int)alignment).ToInvariantString()},
                                 });
        }
    }
}
