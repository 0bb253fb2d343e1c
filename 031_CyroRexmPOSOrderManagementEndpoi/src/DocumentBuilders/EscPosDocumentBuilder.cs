/*
 * Turns the builder calls into ESC/POS command bytes. The constructor folds the condensed,
 * double-height and double-width options into a default font style; ApplyFormat layers a line's
 * format on top of it, and ClearFormat restores that style and left alignment afterwards.
 * BeginDocument sets up the printer and runs the optional beep, drawer and logo steps, EndDocument
 * feeds and cuts the paper, and subclasses decide only what the buzzer sends.
 */
using CyroRex.EscPos;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Extensions;
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Models;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentBuilders
{
    internal abstract class EscPosDocumentBuilder : DocumentBuilderBase
    {
        private readonly FontStyle defaultFontStyle;

        public EscPosDocumentBuilder(DocumentBuilderOptions options) : base(options)
        {
            if (options.UseCondensedFont)
            {
                defaultFontStyle |= FontStyle.CharacterFontB;
            }

            if (options.DoubleHeightFont)
            {
                defaultFontStyle |= FontStyle.DoubleHeight;
            }

            if (options.DoubleWidthFont)
            {
                defaultFontStyle |= FontStyle.DoubleWidth;
            }
        }

        protected override void ApplyFormat(TextFormat? textFormat, Models.TextAlignment? textAlignment)
        {
            // A null format becomes the enum's zero value here; any other format is merged with
            // the default style, so a condensed default keeps font B while the line's own style is
            // added.
            if (textFormat.GetValueOrDefault() != TextFormat.None)
            {
                var fontStyle = defaultFontStyle | textFormat.GetValueOrDefault().ToEscPosFontStyle();

                AddBytes(EscPosPrinter.SetFontStyle(fontStyle));

                if (textFormat.GetValueOrDefault().HasFlag(TextFormat.Inverted))
                {
                    AddBytes(EscPosPrinter.WhiteBlackPrintingMode(true));
                }
            }

            // Left is the state after BeginDocument, PrintLogo and ClearFormat, so it needs no
            // command.
            if (textAlignment.GetValueOrDefault() != Models.TextAlignment.Left)
            {
                AddBytes(EscPosPrinter.SetTextAlignment(textAlignment.GetValueOrDefault().ToEscPosTextAlignment()));
            }
        }

        protected override void ClearFormat(TextFormat? format, Models.TextAlignment? alignment)
        {
            // Mirrors ApplyFormat so each command it sent is undone: the default style replaces
            // the line's style, white/black mode is switched off if it was switched on, and
            // alignment returns to left.
            if (format != null && format != TextFormat.None)
            {
                AddBytes(EscPosPrinter.SetFontStyle(defaultFontStyle));

                if (format.Value.HasFlag(TextFormat.Inverted))
                {
                    AddBytes(EscPosPrinter.WhiteBlackPrintingMode(false));
                }
            }

            if (alignment != null && alignment != Models.TextAlignment.Left)
            {
                AddBytes(EscPosPrinter.SetTextAlignment(EscPos.TextAlignment.Left));
            }
        }

        public override void BeginDocument()
        {
            // The option number is cast straight to the library's code table enum, and is 18
            // unless configured.
            var codeTable = (CharacterCodeTables)Options.CodePageTableNumber;

            // InitPrinter goes first so that it does not reset the code table and font style sent
            // next.
            AddBytes(EscPosPrinter.InitPrinter);
            AddBytes(EscPosPrinter.SetCharacterCodeTable(codeTable));
            AddBytes(EscPosPrinter.SetFontStyle(defaultFontStyle));

            if (Options.IsBeepEnabled)
            {
                AddBuzzerSignalization();
            }

            if (Options.IsOpenDrawerEnabled)
            {
                OpenDrawer();
            }

            if (Options.IsLogoEnabled)
            {
                PrintLogo();
            }
        }

        protected abstract void AddBuzzerSignalization();

        protected virtual void OpenDrawer()
        {
            AddBytes(EscPosPrinter.OpenDrawer(DrawerConnector.ConnectorPin2, 50, 250));
        }

        protected virtual void PrintLogo()
        {
            var imageMemoryAddress = Options.LogoMemoryAddress;
            var imageMode = NVImageMode.Normal;

            if (Options.IsLogoDoubleHeightEnabled)
            {
                imageMode |= NVImageMode.DoubleHeight;
            }

            if (Options.IsLogoDoubleWidthEnabled)
            {
                imageMode |= NVImageMode.DoubleWidth;
            }

            // Centering spans only the logo; alignment goes back to left before the following
            // line.
            AddBytes(EscPosPrinter.SetTextAlignment(EscPos.TextAlignment.Center));
            AddBytes(EscPosPrinter.PrintNVImage(imageMemoryAddress, imageMode));
            AddBytes(EscPosPrinter.SetTextAlignment(EscPos.TextAlignment.Left));
            AddLine();
        }

        public override void EndDocument()
        {
            // The extra blank lines come before the fixed 5-line feed and partial cut, so the
            // TM220 default of 4 adds four CR LF pairs.
            for (var i = 0; i < Options.NumberOfLinesOnDocumentEnd; i++)
            {
                AddLine();
            }

            AddPageBreak();
        }

        public override void AddPageBreak()
        {
            AddBytes(EscPosPrinter.FeedLines(5));
            AddBytes(EscPosPrinter.PaperCut(PaperCutMode.PartialCut));
        }
    }
}
