/*
 * Holds a list of company contacts. DeepClone builds a new list from each contact's own DeepClone
 * in the original order, so adding or removing entries on the copy does not change this list.
 */
using System.Collections.Generic;
using System.Linq;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
    public sealed class CompanyContacts : List<CompanyContact>, IDeepCloneable<CompanyContacts>
    {
        public CompanyContacts()
        {
        }

        public CompanyContacts(IEnumerable<CompanyContact> items)
            : base(items)
        {
        }

        public CompanyContacts DeepClone()
        {
            return new CompanyContacts(this.Select(i => i.DeepClone()).ToList());
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
