/*
 * Describes how a PLU is packaged: a measured volume, an optional reference to a package PLU by
 * PluId, and whether that package PLU is used on sale. Instances share one static validator,
 * compare by value across these three fields and deep clone the volume.
 */
using System;
using CyroRex.Data;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class PluPackaging : DomainObject, IDeepCloneable<PluPackaging>
	{
		MeasureQuantity volume;
		PluId? packagePluId;
		bool usePackagePluOnSale;

		#region Public properties

		public MeasureQuantity Volume
		{
			get { return volume; }
			set { SetValue(ref volume, value); }
		}

		public PluId? PackagePluId
		{
			get { return packagePluId; }
			set { SetValue(ref packagePluId, value); }
		}

		public bool UsePackagePluOnSale
		{
			get { return usePackagePluOnSale; }
			set { SetValue(ref usePackagePluOnSale, value); }
		}

		#endregion

		#region Constructors

		public PluPackaging()
			: base(validator) { }

		#endregion

		#region methods

		public PluPackaging DeepClone()
		{
			// The initializer writes the backing fields directly, bypassing the SetValue setters;
			// the PluId is a value and is copied as is.
			return new PluPackaging
			{
				volume = volume?.DeepClone(),
				packagePluId = packagePluId,
				usePackagePluOnSale = usePackagePluOnSale,
			};
		}

		#endregion

		#region Equals

		public override bool Equals(object obj)
		{
			return Equals(obj as PluPackaging);
		}

		public bool Equals(PluPackaging other)
		{
			if (object.ReferenceEquals(this, other))
				return true;

			// Two null package ids count as equal under the lifted comparison.
			return other != null &&
				volume == other.volume &&
				packagePluId == other.packagePluId &&
				usePackagePluOnSale == other.usePackagePluOnSale;
		}

		public static bool operator ==(PluPackaging item1, PluPackaging item2)
		{
			if (object.ReferenceEquals(item1, item2))
				return true;

			if (object.ReferenceEquals(item1, null) ||
				object.ReferenceEquals(item2, null))
				return false;

			return item1.Equals(item2);
		}

		public static bool operator !=(PluPackaging item1, PluPackaging item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			var result = unchecked((int)2166136261 * 16777619);

			// Each field is folded in with xor and then a multiply by the same constant, covering
			// the fields that Equals compares.
			result = (result ^ volume.GetHashCode()) * 16777619;
			result = (result ^ packagePluId.GetHashCode()) * 16777619;
			result = (result ^ usePackagePluOnSale.GetHashCode());

			return result;
		}

		#endregion

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		private static readonly PluPackagingValidator validator = new PluPackagingValidator();	
	}
}
