/*
 * Holds an ordered list of company bank accounts. DeepClone copies each entry through
 * CompanyBankAccount.DeepClone, so neither the new list nor its items are shared with the source.
 */
using CyroRex.Data;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class CompanyBankAccounts : List<CompanyBankAccount>, IDeepCloneable<CompanyBankAccounts>
	{
		#region Constructors // ------------------------------------------------

		public CompanyBankAccounts() : base() { }

		public CompanyBankAccounts(IEnumerable<CompanyBankAccount> items) : base(items) { }

		#endregion Constructors

		#region ICloneable // ------------------------------------------------

		/// <summary>
		/// Every entry must be non-null, because DeepClone is called on each one. An empty list
		/// gives an empty copy.
		/// </summary>
		public CompanyBankAccounts DeepClone() => new CompanyBankAccounts(this.Select(i => i.DeepClone()).ToList());

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion ICloneable
	}
}
