/*
 * Maps the configuration font choice onto the printing layer's own font enum, so configuration
 * code never has to reference the printing namespace directly.
 */
using EPpsw = WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Configuration
{
    public enum EscPosFont
    {
        FontA,
        FontB,
        FontC
    }

    internal static class EscPosFontExtensions
    {
        public static EPpsw.EscPosFont ToPrintingEscPosFont(this EscPosFont escPosFont)
        {
            switch (escPosFont)
            {
                case EscPosFont.FontA:
                    return EPpsw.EscPosFont.FontA;

                case EscPosFont.FontB:
                    return EPpsw.EscPosFont.FontB;

                case EscPosFont.FontC:
                    return EPpsw.EscPosFont.FontC;

                // Reached only when a value outside the three named members is cast into the enum;
                // it is rejected rather than quietly replaced by a default font.
                default:
                    throw new System.NotImplementedException();
            }
        }
    }
}
