/*
 * Holds an ordered list of company contacts. DeepClone builds a new list from a copy of each
 * entry, so edits to the copy do not reach the source contacts.
 */
using CyroRex.Data;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class CompanyContacts : List<CompanyContact>, IDeepCloneable<CompanyContacts>
	{
		#region Constructors // ------------------------------------------------

		public CompanyContacts() : base() { }

		public CompanyContacts(IEnumerable<CompanyContact> items) : base(items) { }

		#endregion Constructors

		#region ICloneable // ------------------------------------------------

		/// <summary>
		/// Each entry must be non-null, because DeepClone is called on every one. An empty list
		/// gives an empty copy.
		/// </summary>
		public CompanyContacts DeepClone() => new CompanyContacts(this.Select(i => i.DeepClone()).ToList());

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion ICloneable
	}
}
