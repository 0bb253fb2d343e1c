/*
 * Read-only list of credit transactions that adds range slicing, Size, IsFull, and the Oldest and
 * Newest entries.
 */
using CyroRex.Portos.Core.Models.Primitives;
using System.Collections.Generic;

namespace CyroRex.Portos.Core.Models
{
    public interface IReadOnlyCustomerCreditTransactions : IReadOnlyList<CustomerCreditTransaction>
    {
        /// <summary>
        /// A slice by Range&lt;int&gt; returns the same interface, so the result can be sliced
        /// again.
        /// </summary>
        new IReadOnlyCustomerCreditTransactions this[Range<int> range] { get; }

        int Size { get; }

        bool IsFull { get; }

        CustomerCreditTransaction Oldest { get; }

        CustomerCreditTransaction Newest { get; }
    }
}
