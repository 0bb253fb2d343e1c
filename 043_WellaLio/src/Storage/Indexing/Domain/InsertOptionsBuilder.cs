/*
 * Collects a transaction and a skip-validation flag through chained setters, then copies both into
 * a new InsertOptions when Build is called.
 */
using System.Data.Common;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class InsertOptionsBuilder
    {
        private DbTransaction transaction;
        private bool validationSkip;
       

        public InsertOptionsBuilder SetSkipValidation(bool skip = true)
        {
            this.validationSkip = skip;
            return this;
        }

        public InsertOptionsBuilder SetTransaction(DbTransaction transaction)
        {
            this.transaction = transaction;
            return this;
        }

        /// <summary>
        /// The nested initializer sets Skip on the Validation object that InsertOptions already
        /// holds. It does not replace that object.
        /// </summary>
        public InsertOptions Build()
        {
            return new InsertOptions()
            {
                Transaction = this.transaction,
                Validation = { Skip = this.validationSkip }
            };
        }
    }
}
