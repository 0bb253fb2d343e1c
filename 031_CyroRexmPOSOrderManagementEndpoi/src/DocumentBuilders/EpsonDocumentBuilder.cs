/*
 * Specializes the ESC/POS builder with an empty buzzer step, so the IsBeepEnabled option produces
 * no output with this builder.
 */
using CyroRex.EscPos;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentBuilders
{
    internal sealed class EpsonDocumentBuilder : EscPosDocumentBuilder
    {
        public EpsonDocumentBuilder(DocumentBuilderOptions options) : base(options)
        {
        }

        protected override void AddBuzzerSignalization()
        {
        }
    }
}
