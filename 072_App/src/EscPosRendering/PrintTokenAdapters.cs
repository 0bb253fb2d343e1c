/*
 * Small adapters used while rendering receipts. Mappers turn app enums such as drawer pin, font,
 * logo mode, logo size and alignment into their CyroRex.EscPos or LogoSize counterparts, throwing
 * NotImplementedException for any value without a case. Text helpers on IReceiptPrinter build
 * line, wrapped and two-column output on top of WriteText and CutPaper. Other helpers convert
 * receipt copy contexts into receipt contexts and TextFormats flags into ESC/POS or PdfSharp font
 * styles.
 */
using System;
using App.Resources;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;
using WellaLio.Infrastructure.Printing.Configuration;

namespace EscPosRendering
{
    /// <summary>
    /// Only Pin2 and Pin5 are mapped. The error message names the pin value that was rejected.
    /// </summary>
    internal static class DrawerPinMapper
    {
        public static CyroRex.EscPos.DrawerConnector ToConnector(this DrawerPin pin)
        {
            switch (pin)
            {
                case DrawerPin.Pin2:
                    return CyroRex.EscPos.DrawerConnector.ConnectorPin2;
                case DrawerPin.Pin5:
                    return CyroRex.EscPos.DrawerConnector.ConnectorPin5;

                default:
                    throw new NotImplementedException(string.Format(StringTable.GetString68(), pin));
            }
        }
    }

    internal static class EscPosFontMapper
    {
        public static CyroRex.EscPos.CharacterFont ToCharacterFont(this EscPosFont font)
        {
            switch (font)
            {
                case EscPosFont.FontA:
                    return CyroRex.EscPos.CharacterFont.FontA;
                case EscPosFont.FontB:
                    return CyroRex.EscPos.CharacterFont.FontB;
                case EscPosFont.FontC:
                    return CyroRex.EscPos.CharacterFont.FontC;

                default:
                    throw new NotImplementedException();
            }
        }
    }

    /// <summary>
    /// Maps each configured logo mode to the LogoSize with the same name. LogoSizeMapper then maps
    /// that LogoSize on to the ESC/POS image mode.
    /// </summary>
    internal static class EscPosLogoModeMapper
    {
        public static LogoSize ToLogoSize(this EscPosLogoMode mode)
        {
            LogoSize result;

            switch (mode)
            {
                case EscPosLogoMode.Normal:
                    result = LogoSize.Normal;
                    break;

                case EscPosLogoMode.DoubleWidth:
                    result = LogoSize.DoubleWidth;
                    break;

                case EscPosLogoMode.DoubleHeight:
                    result = LogoSize.DoubleHeight;
                    break;

                case EscPosLogoMode.Quadruple:
                    result = LogoSize.Quadruple;
                    break;

                default:

                    throw new NotImplementedException(string.Format(StringTable.GetString69(), mode));
            }

            return result;
        }
    }

    internal static class LogoSizeMapper
    {
        public static CyroRex.EscPos.NVImageMode ToNVImageMode(this LogoSize size)
        {
            CyroRex.EscPos.NVImageMode result;

            switch (size)
            {
                case LogoSize.Normal:
                    result = CyroRex.EscPos.NVImageMode.Normal;
                    break;

                case LogoSize.DoubleWidth:
                    result = CyroRex.EscPos.NVImageMode.DoubleWidth;
                    break;

                case LogoSize.DoubleHeight:
                    result = CyroRex.EscPos.NVImageMode.DoubleHeight;
                    break;

                case LogoSize.Quadruple:
                    result = CyroRex.EscPos.NVImageMode.Quadruple;
                    break;

                default:

                    throw new NotImplementedException(string.Format(StringTable.GetString70(), size));
            }

            return result;
        }
    }

    internal static class PrinterTextExtensions
    {
        /// <summary>
        /// Calls CutPaper count times, so the default count writes one. A count of 0 sends nothing.
        /// </summary>
        public static void WriteLine(this IReceiptPrinter printer, uint count = 1)
        {
            if (printer == null)
                throw new ArgumentNullException(StringTable.GetString48());

            while (count > 0)
            {
                printer.CutPaper();
                count -= 1;
            }
        }

        /// <summary>
        /// Writes the text and then calls CutPaper once. Null text is left for the printer's
        /// WriteText to handle.
        /// </summary>
        public static void WriteLine(this IReceiptPrinter printer, string text, TextFormats? format = default, TextAlignment? alignment = default)
        {
            if (printer == null)
                throw new ArgumentNullException(StringTable.GetString48());

            printer.WriteText(text, format, alignment);
            printer.CutPaper();
        }

        /// <summary>
        /// Each entry goes through its own WriteText call, with no wrapping and no null check on
        /// the array.
        /// </summary>
        public static void WriteLines(this IReceiptPrinter printer, string[] lines, TextFormats? format = default, TextAlignment? alignment = default)
        {
            foreach (var line in lines)
                printer.WriteText(line, format, alignment);
        }

        /// <summary>
        /// Formats with the printer's own FormatProvider. A null printer passes a null provider,
        /// and the overload below then throws ArgumentNullException.
        /// </summary>
        public static void WriteLine(this IReceiptPrinter printer, string format, params object[] args)
            => WriteLine(printer, printer?.FormatProvider, format, args);

        public static void WriteLine(this IReceiptPrinter printer, IFormatProvider formatProvider, string format, params object[] args)
        {
            if (printer == null)
                throw new ArgumentNullException(StringTable.GetString48());

            var text = string.Format(formatProvider, format, args);

            printer.WriteText(text);
        }

        public static void WriteWrapped(this IReceiptPrinter printer, string text, TextFormats? format = default, TextAlignment? alignment = default)
        {
            if (printer == null)
                throw new ArgumentNullException(StringTable.GetString48());

            // Wrap width is CharactersPerLine, or half of it for double-width text with a minimum
            // of 1. For example, 42 columns become 21, and 1 column stays 1 because 1/2 would be
            // 0.
            var length = format.HasValue && format.Value.IsDoubleWidth() ? Math.Max(printer.CharactersPerLine / 2, 1u) : printer.CharactersPerLine;

            foreach (var line in text.WrapLines(length))
                printer.WriteText(line, format, alignment);
        }

        public static void WriteWrapped(this IReceiptPrinter printer, string format, params object[] args)
            => WriteWrapped(printer, printer?.FormatProvider, format, args);

        /// <summary>
        /// The formatted text is wrapped with no format or alignment, so it always wraps at the
        /// full CharactersPerLine width.
        /// </summary>
        public static void WriteWrapped(this IReceiptPrinter printer, IFormatProvider formatProvider, string format, params object[] args)
        {
            if (printer == null)
                throw new ArgumentNullException(StringTable.GetString48());

            var text = string.Format(formatProvider, format, args);

            WriteWrapped(printer, text);
        }

        public static void WriteColumns(this IReceiptPrinter printer, string left, string right)
        {
            if (printer == null)
                throw new ArgumentNullException(StringTable.GetString48());

            WriteColumns(printer, left, ' ', right);
        }

        /// <summary>
        /// Wraps left to the printer width and then fits right onto its last line, padded with
        /// separator. If right does not fit, it goes onto extra lines (see JustifyLastLine). Each
        /// resulting line is written without format or alignment.
        /// </summary>
        public static void WriteColumns(this IReceiptPrinter printer, string left, char separator, string right)
        {
            if (printer == null)
                throw new ArgumentNullException(StringTable.GetString48());

            foreach (var line in left.JustifyLastLine(printer.CharactersPerLine, separator, right))
                printer.WriteText(line);
        }
    }

    internal static class ReceiptContextExtensions
    {
        /// <summary>
        /// Builds a new session around the converted context and reuses the original Settings and
        /// Builder unchanged.
        /// </summary>
        public static PrintSession<ReceiptPrintContext, T> ToPrintContext<T>(this PrintSession<ReceiptCopyPrintContext, T> session) where T: IStreamWriter
        {
            return new PrintSession<ReceiptPrintContext, T>(session.Context.ToPrintContext(), session.Settings, session.Builder);
        }

        public static ReceiptPrintContext ToPrintContext(this ReceiptCopyPrintContext context)
        {
            if (context == null)
                throw new ArgumentNullException(StringTable.GetString48());

            return new ReceiptPrintContext(context.Identity, context.Request);
        }
    }

    internal static class TextAlignmentMapper
    {
        public static CyroRex.EscPos.TextAlignment ToEscPosAlignment(this TextAlignment alignment)
        {
            switch (alignment)
            {
                case TextAlignment.Left:
                    return CyroRex.EscPos.TextAlignment.Left;
                case TextAlignment.Center:
                    return CyroRex.EscPos.TextAlignment.Center;
                case TextAlignment.Right:
                    return CyroRex.EscPos.TextAlignment.Right;

                default:
                    throw new NotImplementedException(StringTable.GetString76());
            }
        }
    }

    internal static class TextFormatExtensions
    {
        /// <summary>
        /// HasFlag checks the single DoubleWidth bit, so combined values such as DoubleWidth|Bold
        /// also count as double width.
        /// </summary>
        public static bool IsDoubleWidth(this TextFormats format) => format.HasFlag(TextFormats.DoubleWidth);

        public static bool IsDoubleHeight(this TextFormats format) => format.HasFlag(TextFormats.DoubleHeight);

        /// <summary>
        /// Each set flag adds its ESC/POS style, and the styles combine. For example,
        /// Bold|Underlined becomes Emphasized|Underline. With no flags set, the default FontStyle
        /// is returned.
        /// </summary>
        public static CyroRex.EscPos.FontStyle ToEscPosFontStyle(this TextFormats format)
        {
            CyroRex.EscPos.FontStyle result = default;

            if (format.HasFlag(TextFormats.Bold))
                result |= CyroRex.EscPos.FontStyle.Emphasized;

            if (format.HasFlag(TextFormats.DoubleHeight))
                result |= CyroRex.EscPos.FontStyle.DoubleHeight;

            if (format.HasFlag(TextFormats.DoubleWidth))
                result |= CyroRex.EscPos.FontStyle.DoubleWidth;

            if (format.HasFlag(TextFormats.Underlined))
                result |= CyroRex.EscPos.FontStyle.Underline;

            return result;
        }

        /// <summary>
        /// Only Bold and Underlined carry over. Double width and double height have no XFontStyle
        /// equivalent, so Bold|DoubleWidth gives just Bold.
        /// </summary>
        public static PdfSharpCore.Drawing.XFontStyle ToPdfFontStyle(this TextFormats format)
        {
            var style = PdfSharpCore.Drawing.XFontStyle.Regular;
            if (format.HasFlag(TextFormats.Bold))
                style |= PdfSharpCore.Drawing.XFontStyle.Bold;
            if (format.HasFlag(TextFormats.Underlined))
                style |= PdfSharpCore.Drawing.XFontStyle.Underline;
            return style;
        }
    }
}
