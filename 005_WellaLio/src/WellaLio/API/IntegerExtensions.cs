using System.Diagnostics.CodeAnalysis;

namespace WellaLio.API
{
    /// <summary>
    /// Extension methods for integers;
    /// </summary>
    internal static class IntegerExtensions
    {
        /// <summary>
        /// Returns a localized string based on specified pluralization rules.
        /// </summary>
        /// <param name="self">The number to be pluralized.</param>
        /// <param name="oneFormat">The expression for 1 item.</param>
        /// <param name="fewFormat">The expression for 2 - 4 items.</param>
        /// <param name="otherFormat">The expression for 5 and more items.</param>
        /// <param name="zeroFormat">The optional expression for 0 items. Otherhwise, defaults to <see cref="otherFormat"/>.</param>
        /// <returns>A localized string.</returns>
        public static string ToPluralizedString(this int self, [NotNull] string oneFormat, [NotNull] string fewFormat, [NotNull] string otherFormat, [AllowNull] string zeroFormat = null)
        {
            // The cast reinterprets the bits, so a negative count becomes a large uint and takes
            // the "other" form.
            return ToPluralizedString(
                (uint)self,
                oneFormat,
                fewFormat,
                otherFormat,
                zeroFormat);
        }

        /// <summary>
        /// Returns a localized string based on specified pluralization rules.
        /// </summary>
        /// <param name="self">The number to be pluralized.</param>
        /// <param name="oneFormat">The expression for 1 item.</param>
        /// <param name="fewFormat">The expression for 2 - 4 items.</param>
        /// <param name="otherFormat">The expression for 5 and more items.</param>
        /// <param name="zeroFormat">The optional expression for 0 items. Otherhwise, defaults to <see cref="otherFormat"/>.</param>
        /// <returns>A localized string.</returns>
        public static string ToPluralizedString(this uint self, [NotNull] string oneFormat, [NotNull] string fewFormat, [NotNull] string otherFormat, [AllowNull] string zeroFormat = null)
        {
            // Follows the Slovak plural classes: 1 takes the one form, 2 to 4 take the few form,
            // and 0 or 5 and above take the other form. For example, 1 gives "položku", 3 gives
            // "položky", and 5 gives "položiek".
            string selectedFormat;
            if (self == 0)
            {
                selectedFormat = zeroFormat ?? otherFormat;
            }
            else if (self == 1)
            {
                selectedFormat = oneFormat;
            }
            else if (self >= 2 && self <= 4)
            {
                selectedFormat = fewFormat;
            }
            else // > 4
            {
                selectedFormat = otherFormat;
            }

            // The chosen form goes through string.Format with the number as {0}. Forms without a
            // placeholder are returned unchanged, and literal braces in a form make string.Format
            // throw.
            return string.Format(selectedFormat, self);
        }
    }
}
