namespace CyroRex.GardaVio.Commands
{
    internal sealed class GetStatusCommand : Command<ChduStatus>
    {
        /// <summary>
        /// Request is 'T' 'R' padded with zeros to 8 bytes; the reply uses the default 8-byte
        /// length.
        /// </summary>
        protected override byte[] ComposeRequestCommand()
        {
            // First byte contains ASCII 'T', second byte contains ASCII 'R' (request for status)
            return new byte[]
            {
                (byte) 'T', (byte) 'R', 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
            };
        }

        protected override ChduStatus ParseResult(byte[] result)
        {
            return new ChduStatus(result);
        }
    }
}
