/*
 * Keeps the inherited ESC/POS start, logo and cut commands but drops buzzer output and all
 * per-line formatting, so AddText writes only encoded text and line ends.
 */
using CyroRex.mPOS.OrderManagement.Endpoints.Generic.Models;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentBuilders
{
    internal class FormatlessDocumentBuilder : EscPosDocumentBuilder
    {
        public FormatlessDocumentBuilder(DocumentBuilderOptions options) : base(options)
        {
        }

        protected override void AddBuzzerSignalization()
        {
            // Not supported.
        }

        protected override void ApplyFormat(TextFormat? textFormat, TextAlignment? textAlignment)
        {
            // No operation.
        }

        protected override void ClearFormat(TextFormat? format, TextAlignment? alignment)
        {
            // No operation.
        }
    }
}
