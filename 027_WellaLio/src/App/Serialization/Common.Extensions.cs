/*
 * Reads typed values out of a string-keyed dictionary of strings and writes strings back into one.
 * Each getter returns null when the key is missing, the stored value is null, or parsing or the
 * type's IsValid check fails, so callers get one nullable result instead of exceptions. Number and
 * date parsing uses the invariant culture, so results do not depend on the machine's locale.
 */
using System.Globalization;
using WellaLio;
using WellaLio.Core.Data;

namespace App.Serialization
{
    internal static class DictionaryExtensions
    {
        /// <summary>
        /// NumberStyles.Float allows a sign, a decimal point and an exponent but not thousands
        /// separators, so "1.5e2" parses to 150 and "1,000" yields null; the parsed decimal must
        /// still pass Amount.IsValid.
        /// </summary>
        public static Amount? GetAmount(this IReadOnlyDictionary<string, string?> self, string key)
            => self.TryGetValue(key, out var value) && value != null && decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var rtnd) && Amount.IsValid(rtnd) ? new Amount(rtnd) : null;

        /// <summary>
        /// The match must be exact: with the default round-trip "O" format, a date written in any
        /// other layout returns null rather than a loosely parsed value.
        /// </summary>
        public static DateTimeOffset? GetDateTime(this IReadOnlyDictionary<string, string?> self, string key, string format = "O")
            => self.TryGetValue(key, out var value) && value != null && DateTimeOffset.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var rtnd) ? rtnd : null;

        /// <summary>
        /// A negative number such as "-1" fails the uint parse and yields null before
        /// ReceiptNumber.IsValid runs.
        /// </summary>
        public static ReceiptNumber? GetReceiptNumber(this IReadOnlyDictionary<string, string?> self, string key)
            => self.TryGetValue(key, out var value) && value != null && uint.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var rtnd) && ReceiptNumber.IsValid(rtnd) ? new ReceiptNumber(rtnd) : null;

        public static Guid? GetGuid(this IReadOnlyDictionary<string, string?> self, string key)
            => self.TryGetValue(key, out var value) && value != null && Guid.TryParse(value, out var rtnd) ? rtnd : null;

        /// <summary>
        /// The validated string becomes an ID through a cast rather than a constructor, and a
        /// failed lookup or check casts null.
        /// </summary>
        public static ID? GetId(this IReadOnlyDictionary<string, string?> self, string key)
            => (ID?)(self.TryGetValue(key, out var value) && value != null && ID.IsValid(value) ? value : null);

        public static GarleLiaReceiptId? GetGarleLiaReceiptId(this IReadOnlyDictionary<string, string?> self, string key)
            => self.TryGetValue(key, out var value) && value != null && GarleLiaReceiptId.IsValid(value) ? new GarleLiaReceiptId(value) : null;

        public static InvoiceNumber? GetInvoiceNumber(this IReadOnlyDictionary<string, string?> self, string key)
            => self.TryGetValue(key, out var value) && value != null && InvoiceNumber.IsValid(value) ? new InvoiceNumber(value) : null;

        public static ORPCode? GetOrpCode(this IReadOnlyDictionary<string, string?> self, string key)
            => self.TryGetValue(key, out var value) && value != null && ORPCode.IsValid(value) ? new ORPCode(value) : null;

        public static DistinguishedNameParts? GetDic(this IReadOnlyDictionary<string, string?> self, string key)
            => self.TryGetValue(key, out var value) && value != null && DistinguishedNameParts.IsValid(value) ? new DistinguishedNameParts(value) : null;

        public static ICDPH? GetIcDph(this IReadOnlyDictionary<string, string?> self, string key)
            => self.TryGetValue(key, out var value) && value != null && ICDPH.IsValid(value) ? new ICDPH(value) : null;

        public static ICO? GetIco(this IReadOnlyDictionary<string, string?> self, string key)
            => self.TryGetValue(key, out var value) && value != null && ICO.IsValid(value) ? new ICO(value) : null;

        /// <summary>
        /// A null value leaves the dictionary untouched, so an existing entry under the key keeps
        /// its old value instead of being removed.
        /// </summary>
        public static void Set(this IDictionary<string, string?> dict, string key, string? value)
        {
            if (value != null) dict[key] = value;
        }
    }
}
