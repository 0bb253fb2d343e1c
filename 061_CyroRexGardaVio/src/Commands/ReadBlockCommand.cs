/*
 * Reads a full block at an address, expecting the 8-byte header plus the data length in bytes, and
 * parses the reply into a ChduBlock.
 */
using CyroRex.GardaVio.Helpers;

namespace CyroRex.GardaVio.Commands
{
    internal sealed class ReadBlockCommand : ReadCommandBase<ChduBlock>
    {
        public ReadBlockCommand(ChduAddress address, ChduBlockDataLength dataLength, bool throwOnError) : base(address, ChduReadMode.FullBlock, (uint) dataLength, throwOnError)
        {
        }

        protected override ChduBlock ParseResult(byte[] result)
        {
            return new ChduBlock(result);
        }
    }
}
