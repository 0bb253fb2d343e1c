using App.Transport;
using WellaLio.Core.Data;

namespace App.Printing2
{
    /// <summary>
    /// The progress of a Swissbit card dump as the storage reports it: the blocks written so far out of the blocks
    /// to write, in 512-byte blocks.
    /// </summary>
    internal sealed class MemoryStreamingStatus : IMemoryStreamingStatus
    {
        public MemoryStreamingStatus(BlockProgress progress)
        {
            ProcessedBlocks = (uint)progress.WrittenBlocks;
            BlocksToProcess = (uint)progress.TotalBlocks;
        }

        public uint ProcessedBlocks { get; }

        public uint BlocksToProcess { get; }

        public uint TotalBlocks => BlocksToProcess;

        /// <summary>A fraction from 0 to 1; null when there is nothing to write.</summary>
        public double? ProgressPercentage => BlocksToProcess == 0u ? null : (double)ProcessedBlocks / BlocksToProcess;

        public uint BlockSize => 512u;
    }
}
