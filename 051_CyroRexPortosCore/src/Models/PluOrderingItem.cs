using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
	/// <summary>
	/// Whether a product can be ordered from one order origin, and whether ordering it there is paused.
	/// </summary>
	public sealed class PluOrderingItem : IDeepCloneable<PluOrderingItem>
	{
		public OrderOrigin OrderOrigin { get; set; }

		public bool Paused { get; set; }

		public bool Enabled { get; set; }

		public PluOrderingItem DeepClone()
		{
			return new PluOrderingItem { OrderOrigin = OrderOrigin, Paused = Paused, Enabled = Enabled };
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
	}
}
