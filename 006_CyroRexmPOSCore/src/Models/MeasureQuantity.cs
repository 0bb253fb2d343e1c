/*
 * Represents an amount with a unit, validated by a shared static validator and compared by value:
 * two instances are equal when both amount and unit match, and the hash combines the same two
 * fields.
 */
using System.CodeDom.Compiler;
using CyroRex.Data;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class MeasureQuantity : DomainObject, IDeepCloneable<MeasureQuantity>
	{
		private static readonly MeasureQuantityValidator validator = new MeasureQuantityValidator();

		#region Private Fields

		decimal amount;
		MeasureUnit unit;

		#endregion


		#region Constructors

			public MeasureQuantity() : base(validator)
		{

		}

		#endregion


		#region Properties

		public decimal Amount {
			get => amount;
			set => SetValue(ref amount, value);
		}

		public MeasureUnit Unit {
			get => unit;
			set => SetValue(ref unit, value);
		}
		#endregion


		#region IDeepCloneable Implementation

			public MeasureQuantity DeepClone()
		{
			// Fields are set directly, so the new object's SetValue is not invoked while cloning.
			return new MeasureQuantity {
				amount = this.amount,
				unit = this.unit
			};
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
		#endregion


		#region IEquatable Implementation

		public override bool Equals(object obj)
		{
			return Equals(obj as MeasureQuantity);
		}

		public bool Equals(MeasureQuantity other)
		{
			if(ReferenceEquals(other, this)) {
				return true;
			}

			// other != null goes through the overloaded operator, which returns at its null check
			// before reaching Equals, so this doesn't recurse.
			return other != null &&
				   amount == other.amount &&
				   unit == other.unit;
		}

		public static bool operator ==(MeasureQuantity item1, MeasureQuantity item2)
		{

			if(ReferenceEquals(item1, item2)) {
				return true;
			}

			if(item1 is null || item2 is null) {
				return false;
			}

			return item1.Equals(item2);
		}

		public static bool operator !=(MeasureQuantity item1, MeasureQuantity item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// FNV-style mixing: start from the offset basis, then multiply by the prime and XOR in
			// each field's hash, unchecked so overflow wraps.
			var hashcode = unchecked((int)2166136261);

			unchecked {
				hashcode = hashcode * 16777619 ^ amount.GetHashCode();
				hashcode = hashcode * 16777619 ^ unit.GetHashCode();
			}

			return hashcode;
		}

		#endregion
	}
}
