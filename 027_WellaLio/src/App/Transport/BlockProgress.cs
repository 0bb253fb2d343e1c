namespace App.Transport;

/// <summary>How many blocks of a card dump are written so far, out of how many.</summary>
internal readonly struct BlockProgress
{
    public BlockProgress(int writtenBlocks, int totalBlocks)
    {
        WrittenBlocks = writtenBlocks;
        TotalBlocks = totalBlocks;
    }

    public int WrittenBlocks { get; }

    public int TotalBlocks { get; }
}
