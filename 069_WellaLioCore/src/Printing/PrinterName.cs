/*
 * A printer name held as a validated string value. Every constructed instance must match the
 * pattern read from the string table or the constructor throws ArgumentException, and this
 * includes instances made by implicit conversion from string. Equality, hashing and ordering all
 * compare Value ordinally and case-sensitively, so two instances with the same text are equal and
 * interchangeable. Three fixed names identify the POS, PDF and e-mail printers.
 */
using System;
using System.Text.RegularExpressions;
using App.Text;
using WellaLio.Core.Data;

namespace WellaLio.Core.Printing
{
    public sealed class PrinterName : Data.Text, IEquatable<PrinterName>, IComparable<PrinterName>, IDeepCloneable<PrinterName>
    {
        public PrinterName(string value) : base(value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            ValidateValue(value);
        }

        /// <summary>
        /// Each access builds a new instance through the implicit string conversion, so callers
        /// must compare these with == or Equals, which compare values, not references.
        /// </summary>
        public static PrinterName Pos => "ND_POS_PRINTER";

        public static PrinterName Pdf => "ND_PDF_PRINTER";

        public static PrinterName Email => "ND_EMAIL_PRINTER";

        /// <summary>
        /// The name is one of the printers the client has: POS, PDF or e-mail.
        /// </summary>
        public static bool IsDefined(string value) => value == Pos || value == Pdf || value == Email;

        public static bool IsValid(string value)
        {
            return value != null && Regex.IsMatch(value, StringTable.GetString303());
        }

        private static void ValidateValue(string value)
        {
            if (!IsValid(value))
            {
                throw new ArgumentException("Printer name can contain only alphanumeric characters or hyphen.",
                    nameof(value));
            }
        }

        public static implicit operator PrinterName(string value)
        {
            // A null string converts to a null PrinterName instead of throwing, so nullable
            // strings can be assigned directly.
            return value == null ? (PrinterName) null : new PrinterName(value);
        }

        public static implicit operator string(PrinterName printerName)
        {
            return printerName?.Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PrinterName);
        }

        public bool Equals(PrinterName other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Two names are equal if they are the same reference, including both being null. If
        /// exactly one is null they are not equal. Otherwise Value is compared ordinally, so "POS"
        /// and "pos" differ.
        /// </summary>
        public static bool Equals(PrinterName x, PrinterName y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            {
                return false;
            }

            return string.Equals(x.Value, y.Value, StringComparison.Ordinal);
        }

        public static bool operator ==(PrinterName x, PrinterName y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(PrinterName x, PrinterName y)
        {
            return !Equals(x, y);
        }

        public new PrinterName DeepClone()
        {
            return new PrinterName(Value);
        }

        public int CompareTo(PrinterName other)
        {
            // A null name sorts before every non-null name.
            if (other == null)
            {
                return 1;
            }

            return string.Compare(Value, other.Value, StringComparison.Ordinal);
        }
    }
}
