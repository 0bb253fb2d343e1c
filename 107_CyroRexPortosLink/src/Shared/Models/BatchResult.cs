using System;
using System.Collections.Generic;
using CyroRex.Portos.Link.Business.Models;

namespace CyroRex.Portos.Link.Shared.Models
{
    /// <summary>
    /// Counts of a batch run and the warnings of the rows that failed.
    /// </summary>
    public sealed class BatchResult : IBatchResult
    {
        /// <summary>
        /// Warnings are required. The counts default to zero when not set.
        /// </summary>
        public BatchResult(IReadOnlyList<IBatchResultWarning> warnings)
        {
            Warnings = warnings ?? throw new ArgumentNullException(nameof(warnings));
        }

        public int CreatedCount { get; init; }
        public int UpdatedCount { get; init; }
        public int DeletedCount { get; init; }
        public IReadOnlyList<IBatchResultWarning> Warnings { get; }
    }

    public sealed class BatchResultWarning : IBatchResultWarning
    {
        public BatchResultWarning(string message)
        {
            Message = message ?? throw new ArgumentNullException(nameof(message));
        }

        /// <summary>
        /// Nullable, so a warning need not point at a row.
        /// </summary>
        public long? RowNumber { get; init; }
        public string Message { get; }
        public string StageName { get; init; }
    }
}
