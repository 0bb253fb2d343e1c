/*
 * Holds a snapshot of index restoration progress, counted in storage blocks. It rejects a
 * processed count above the total, so the derived values stay in range.
 */
using WellaLio.Core.Services;
using WellaLio.Core.Data;

namespace WellaLio.Infrastructure.Storage.Data
{
    internal sealed class IndexTableRestorationStatus : IIndexTableRestorationStatus
    {
        internal IndexTableRestorationStatus(uint processedBlocks, uint totalBlocks)
        {
            // This check keeps BlocksToProcess from wrapping around in the unsigned subtraction.
            // Equal counts are allowed and leave zero blocks to process.
            if (processedBlocks > totalBlocks)
            {
                string message = $"Invalid restoration status values. " +
                    $"Processed blocks ({processedBlocks}) could not be greater than total blocks ({totalBlocks}).";

                throw new System.ArgumentException(message, nameof(processedBlocks));
            }

            ProcessedBlocks = processedBlocks;
            TotalBlocks = totalBlocks;
        }

        public uint ProcessedBlocks { get; }

        public uint TotalBlocks { get; }

        public uint BlocksToProcess => TotalBlocks - ProcessedBlocks;

        /// <summary>
        /// Yields a fraction, not a percent: 25 of 100 blocks gives 0.25. A total of zero gives
        /// null instead of a division by zero.
        /// </summary>
        public double? ProgressPercentage =>
            TotalBlocks == 0 ? (double?)null : (double)ProcessedBlocks / TotalBlocks;
    }
}
