/*
 * Reads only a block's header: a data length of 0 makes the expected reply exactly 8 bytes, parsed
 * into ChduBlockInfo.
 */
using CyroRex.GardaVio.Helpers;

namespace CyroRex.GardaVio.Commands
{
    internal sealed class ReadBlockInfoCommand : ReadCommandBase<ChduBlockInfo>
    {
        public ReadBlockInfoCommand(ChduAddress address, bool throwOnError) : base(address, ChduReadMode.HeaderOnly, 0, throwOnError)
        {
        }

        protected override ChduBlockInfo ParseResult(byte[] result)
        {
            return new ChduBlockInfo(result);
        }
    }
}
