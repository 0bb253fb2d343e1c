/*
 * Lists a PLU's per-purchase-type settings and answers lookups by purchase type, where a type
 * without an entry counts as enabled with no VAT category.
 */
using System.Collections.Generic;
using System.Linq;
using CyroRex.Data;

namespace CyroRex.mPOS.Core.Models
{
	public class PluPurchaseTypes : List<PluPurchaseType>, IPluPurchaseTypes, IDeepCloneable<PluPurchaseTypes>
	{
		#region Constructors

		public PluPurchaseTypes() { }

		public PluPurchaseTypes(IEnumerable<PluPurchaseType> items)
			: base(items) { }

		#endregion

		public PluPurchaseType GetForPurchaseTypeOrDefault(PurchaseType purchaseType)
		{
			// Every lookup goes through here, so if one purchase type has several entries, only
			// the first in list order is ever used.
			return this.FirstOrDefault(i => i.PurchaseType == purchaseType);
		}

		public bool TryGetForPurchaseType(PurchaseType purchaseType, out PluPurchaseType pluPurchaseType)
		{
			pluPurchaseType = GetForPurchaseTypeOrDefault(purchaseType);
			return pluPurchaseType != null;
		}

		public bool IsEnabled(PurchaseType purchaseType)
		{
			return GetForPurchaseTypeOrDefault(purchaseType)?.Enabled ?? true;
		}

		public int? GetVatCategory(PurchaseType? purchaseType)
		{
			// A null purchase type yields null without searching.
			if (!purchaseType.HasValue)
				return null;

			return GetForPurchaseTypeOrDefault(purchaseType.Value)?.VatCategory;
		}

		public PluPurchaseType GetOrCreateForPurchaseType(PurchaseType purchaseType)
		{
			var pluPurchaseType = GetForPurchaseTypeOrDefault(purchaseType);
			// A missing entry is created enabled and appended, so this call changes the list.
			if (pluPurchaseType == null)
			{
				pluPurchaseType = new PluPurchaseType
				{
					PurchaseType = purchaseType,
					Enabled = true
				};

				Add(pluPurchaseType);
			}

			return pluPurchaseType;
		}

		public PluPurchaseTypes DeepClone()
		{
			return new PluPurchaseTypes(this.Select(i => i.DeepClone()));
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
	}
}
