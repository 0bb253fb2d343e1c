/*
 * Specializes the ESC/POS builder for the SRP350 by making the buzzer step, which BeginDocument
 * runs when beeping is enabled, write the Srp350Printer beep command.
 */
using CyroRex.EscPos;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentBuilders
{
    internal sealed class BixolonDocumentBuilder : EscPosDocumentBuilder
    {
        public BixolonDocumentBuilder(DocumentBuilderOptions options) : base(options)
        {
        }

        protected override void AddBuzzerSignalization()
        {
            AddBytes(Srp350Printer.Beep);
        }
    }
}
