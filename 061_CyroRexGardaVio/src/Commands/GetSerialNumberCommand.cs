/*
 * Asks the device for its serial number with a fixed eight-byte 'T' 'r' request and wraps the
 * reply in a SerialNumberResult.
 */
namespace CyroRex.GardaVio.Commands
{
    internal sealed class GetSerialNumberCommand : Command<SerialNumberResult>
    {
        protected override byte[] ComposeRequestCommand()
        {
            return new byte[]
            {
                (byte) 'T', (byte) 'r', 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
            };
        }

        protected override SerialNumberResult ParseResult(byte[] result)
        {
            return new SerialNumberResult(result);
        }
    }
}
