/*
 * An ordered list of Fiscal records; the list constructor wraps the given list rather than copying
 * it.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using CyroRex.Collections.Extensions;
using CyroRex.Collections.Comparers;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class FiscalCollection : Collection<Fiscal>
	{
		public FiscalCollection() : base() { }

		public FiscalCollection(IList<Fiscal> items) : base(items) { }
	}
}
