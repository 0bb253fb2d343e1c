using App.Printing.Storage;
using Messages;

namespace CashRegisterCache;

/// <summary>Reads several 512-byte blocks of a card at once.</summary>
internal interface IKeyedCipher
{
    BlockData ReadBlocks(BlockAddress address, int blockCount);
}
