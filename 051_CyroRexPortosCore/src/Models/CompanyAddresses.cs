/*
 * Holds a list of company addresses that can be deep-cloned. DeepClone calls DeepClone on each
 * address in order and wraps the copies in a new list, so every element must be non-null.
 */
using System.Collections.Generic;
using System.Linq;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
    public sealed class CompanyAddresses : List<CompanyAddress>, IDeepCloneable<CompanyAddresses>
    {
        public CompanyAddresses()
        {
        }

        public CompanyAddresses(IEnumerable<CompanyAddress> items)
            : base(items)
        {
        }

        public CompanyAddresses DeepClone()
        {
            return new CompanyAddresses(this.Select(i => i.DeepClone()).ToList());
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
