/*
 * Holds a PLU's settings for one purchase type: the type, whether it is enabled (true by default)
 * and an optional VAT category; DeepClone copies all three.
 */
using CyroRex.Data;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class PluPurchaseType : IDeepCloneable<PluPurchaseType>
	{
		public PurchaseType PurchaseType { get; set; }

		public bool Enabled { get; set; } = true;

		public int? VatCategory { get; set; }

		#region IDeepCloneable

		public PluPurchaseType DeepClone()
		{
			return new PluPurchaseType
			{
				PurchaseType = PurchaseType,
				Enabled = Enabled,
				VatCategory = VatCategory,
			};
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion
	}
}
