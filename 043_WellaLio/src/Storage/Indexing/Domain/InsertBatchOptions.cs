/*
 * Bundles the batch validation options with an optional caller-owned DbTransaction. The batch
 * options can be built from defaults, from given validation options, or from single-insert
 * options, which are converted.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Common;

namespace WellaLio.Storage.Indexing.Domain
{
    internal class InsertBatchOptions<TEntry> where TEntry : Entry
    {
        #region Constructors

        public InsertBatchOptions() :
            this(new InsertBatchEntryValidationOptions<TEntry>()) { }

        /// <summary>
        /// The validation options are stored as given, with no null check.
        /// </summary>
        public InsertBatchOptions(
            InsertBatchEntryValidationOptions<TEntry> validationOptions
            )
        {
            this.Validation = validationOptions;
            this.Transaction = null; // by default no transaction is running
        }

        public InsertBatchOptions(InsertOptions<TEntry> options)
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));

            // Converts the single-insert validation settings; that constructor throws
            // ArgumentNullException if they are null.
            this.Validation = new InsertBatchEntryValidationOptions<TEntry>(options.Validation);
            this.Transaction = options.Transaction;
        }

        #endregion Constructors


        public InsertBatchEntryValidationOptions<TEntry> Validation { get; }

        public DbTransaction Transaction { get; set; }
    }
}
