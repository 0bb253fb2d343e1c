/*
 * Builds the eight-byte 'Q' command that opens a cash drawer on the chosen connector, and parses
 * the reply as a plain ChduResult.
 */
namespace CyroRex.GardaVio.Commands
{
    internal sealed class OpenDrawerCommand : Command
    {
        private readonly ChduPrinterDrawerConnector connector;

        public OpenDrawerCommand(ChduPrinterDrawerConnector connector)
        {
            this.connector = connector;
        }

        protected override byte[] ComposeRequestCommand()
        {
            // Byte 1 is the enum's ASCII digit '1' or '2', and the other six bytes are zero.
            return new byte[]
            {
                (byte) 'Q',
                (byte) connector,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00
            };
        }
    }
}
