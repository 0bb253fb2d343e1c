/*
 * Progress snapshot of memory streaming: processed, remaining and total blocks, the block size and
 * a nullable percentage.
 */
namespace WellaLio.Core.Data
{
    public interface IMemoryStreamingStatus
    {
        uint ProcessedBlocks { get; }

        uint BlocksToProcess { get; }

        uint TotalBlocks { get; }

        double? ProgressPercentage { get; }

        uint BlockSize { get; }
    }
}
