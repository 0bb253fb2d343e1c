/*
 * Holds a list of company bank accounts. DeepClone copies each account through its own DeepClone
 * and keeps their order; an empty list clones to a new empty list, and a null entry cannot be
 * cloned.
 */
using System.Collections.Generic;
using System.Linq;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
    public sealed class CompanyBankAccounts : List<CompanyBankAccount>, IDeepCloneable<CompanyBankAccounts>
    {
        public CompanyBankAccounts()
        {
        }

        public CompanyBankAccounts(IEnumerable<CompanyBankAccount> items)
            : base(items)
        {
        }

        public CompanyBankAccounts DeepClone()
        {
            return new CompanyBankAccounts(this.Select(i => i.DeepClone()).ToList());
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
