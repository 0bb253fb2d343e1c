/*
 * Update request for a credit transaction that carries only Meta. It can start empty or be seeded
 * from a create request.
 */
using System;
using CyroRex.Configuration;

namespace CyroRex.Portos.Core.Models
{
    public class UpdateCustomerCreditTransaction
    {
        public UpdateCustomerCreditTransaction()
        {
        }

        public UpdateCustomerCreditTransaction(CreateCustomerCreditTransaction transaction)
        {
            if (transaction is null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            // Assigns the same Meta reference, with no Clone call.
            Meta = transaction.Meta;
        }

        public CyroRex.Configuration.Meta Meta { get; set; }
    }
}
