using App.Printing.Storage;
using Messages;

namespace App.Transport;

/// <summary>Reads the 512-byte blocks of a card by address.</summary>
internal interface IBlockDevice
{
    BlockData ReadBlock(BlockAddress address);

    BlockData ReadBlocks(BlockAddress address, int blockCount);
}
