/*
 * Fluent builder that adds up created, updated and deleted counts and collects warnings, including
 * those merged in from other batch results through Add. Build returns an immutable-looking
 * IBatchResult record that holds the current counts and the warning list.
 */
using System;
using System.Collections.Generic;
using CyroRex.Portos.Link.Business.Models;

namespace CyroRex.Portos.Link.Shared.Models
{
    public sealed class BatchResultBuilder
    {
        private int createdCount = 0;
        private int updatedCount = 0;
        private int deletedCount = 0;
        /// <summary>
        /// Build wraps this same list in a ReadOnlyCollection, which does not copy it. Warnings
        /// added after Build therefore also appear in results already built, while their counts
        /// stay as they were.
        /// </summary>
        private readonly List<IBatchResultWarning> warnings;

        public BatchResultBuilder()
        {
            warnings = new List<IBatchResultWarning>();
        }

        public BatchResultBuilder AddWarning(IBatchResultWarning warning)
        {
            warnings.Add(warning);
            return this;
        }

        public BatchResultBuilder AddWarnings(IEnumerable<IBatchResultWarning> warnings)
        {
            foreach (var warning in warnings)
            {
                this.warnings.Add(warning);
            }
            return this;
        }

        /// <summary>
        /// The count is added without checks, so zero or negative values are accepted. Each Add
        /// method returns this so calls can be chained.
        /// </summary>
        public BatchResultBuilder AddCreated(int count = 1)
        {
            createdCount += count;
            return this;
        }

        public BatchResultBuilder AddUpdated(int count = 1)
        {
            updatedCount += count;
            return this;
        }

        public BatchResultBuilder AddDeleted(int count = 1)
        {
            deletedCount += count;
            return this;
        }

        /// <summary>
        /// Merges another result by adding its three counts and appending its warnings; null
        /// throws.
        /// </summary>
        public BatchResultBuilder Add(IBatchResult batchResult)
        {
            if (batchResult == null)
            {
                throw new ArgumentNullException(nameof(batchResult));
            }

            return AddCreated(batchResult.CreatedCount)
                .AddUpdated(batchResult.UpdatedCount)
                .AddDeleted(batchResult.DeletedCount)
                .AddWarnings(batchResult.Warnings);
        }

        public IBatchResult Build()
        {
            return new BatchResult(warnings)
            {
                CreatedCount = createdCount,
                UpdatedCount = updatedCount,
                DeletedCount = deletedCount
            };
        }


        /// <summary>
        /// Counts are set once through init. Warnings exposes a read-only view of the list passed
        /// in.
        /// </summary>
        private record BatchResult : IBatchResult
        {
            public BatchResult(IList<IBatchResultWarning> warnings)
            {
                if (warnings is null)
                {
                    throw new ArgumentNullException(nameof(warnings));
                }

                Warnings = new System.Collections.ObjectModel.ReadOnlyCollection<IBatchResultWarning>(warnings);
            }

            public int CreatedCount { get; init; }

            public int UpdatedCount { get; init; }

            public int DeletedCount { get; init; }

            public IReadOnlyList<IBatchResultWarning> Warnings { get; }
        }
    }
}
