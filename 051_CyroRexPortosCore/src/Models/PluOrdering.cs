using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.ObjectModel;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
	/// <summary>
	/// The ordering settings of a product, one item per order origin.
	/// </summary>
	public sealed class PluOrdering : AsyncObservableCollection<PluOrderingItem>, IDeepCloneable<PluOrdering>
	{
		public PluOrdering() { }

		public PluOrdering(IList<PluOrderingItem> items)
			: base(items) { }

		public PluOrdering DeepClone()
		{
			return new PluOrdering(this.Items.Select(i => i.DeepClone()).ToList());
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
	}
}
