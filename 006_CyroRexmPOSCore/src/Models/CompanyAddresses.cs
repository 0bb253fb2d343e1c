/*
 * Lists a company's addresses and deep-copies them by cloning each address into a new list; every
 * element must be non-null, since DeepClone calls DeepClone on each one.
 */
using System.Collections.Generic;
using System.Linq;
using CyroRex.Data;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class CompanyAddresses : List<CompanyAddress>,
        IDeepCloneable<CompanyAddresses>
    {
        public CompanyAddresses() { }

        public CompanyAddresses(IEnumerable<CompanyAddress> items) : base(items)
        {
        }

        public CompanyAddresses DeepClone() => new CompanyAddresses
            (
                items: this.Select(i => i.DeepClone()).ToList()
            );

        object IDeepCloneable.DeepClone() => this.DeepClone();
    }
}
