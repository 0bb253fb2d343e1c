/*
 * Exposes block counts for an index table restoration, plus an optional progress percentage.
 */
using System;

namespace WellaLio.Core.Services
{
    public interface IIndexTableRestorationStatus
    {
        UInt32 ProcessedBlocks { get; }
        UInt32 TotalBlocks { get; }
        UInt32 BlocksToProcess { get; }
        Double? ProgressPercentage { get; }
    }
}
