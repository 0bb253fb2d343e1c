using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.ObjectModel;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
	/// <summary>
	/// Images of a product.
	/// </summary>
	public sealed class PluImages : AsyncObservableCollection<PluImage>, IDeepCloneable<PluImages>
	{
		public PluImages() { }

		public PluImages(IList<PluImage> items)
			: base(items) { }

		/// <summary>
		/// Each image is cloned too, so editing an image in the copy leaves the images in this
		/// collection unchanged.
		/// </summary>
		public PluImages DeepClone()
		{
			return new PluImages(this.Items.Select(i => i.DeepClone()).ToList());
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
	}
}
