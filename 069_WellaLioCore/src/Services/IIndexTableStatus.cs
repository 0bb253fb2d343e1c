/*
 * Exposes the block counts of the index table and of the storage.
 */
using System;

namespace WellaLio.Core.Services
{
    public interface IIndexTableStatus
    {
        UInt32 IndexTableBlocksCount { get; }
        UInt32 StorageBlocksCount { get; }
    }
}
