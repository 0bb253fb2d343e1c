/*
 * Sends only the ESC/POS drawer-kick command on connector pin 2.
 */
using CyroRex.ByteArray;
using CyroRex.EscPos;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
    internal class OpenDrawerDocument : Document
    {
        private const string documentName = "Open drawer";

        public override string Name => OpenDrawerDocument.documentName;

        /// <summary>
        /// Replaces the whole base sequence, so no printer reset, code table, feed or cut goes out
        /// with the pulse.
        /// </summary>
        public override byte[] GetBytes()
        {
            return new ByteCollection(Document.Encoding)
                .AddRange(EscPosPrinter.OpenDrawer(DrawerConnector.ConnectorPin2, 50, 250))
                .GetBytes();
        }
    }
}
