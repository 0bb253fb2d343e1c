/*
 * Progress snapshot of an index table restoration, counted in blocks, with an optional percentage.
 */
namespace WellaLio.Core.Data
{
    public interface IIndexTableRestorationStatus
    {
        uint ProcessedBlocks { get; }

        uint TotalBlocks { get; }

        uint BlocksToProcess { get; }

        double? ProgressPercentage { get; }
    }
}
