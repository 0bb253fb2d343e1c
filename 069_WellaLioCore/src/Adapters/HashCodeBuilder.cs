/*
 * Builds a combined hash code. It starts from a fixed seed, or from a given value, and for each
 * mixed value multiplies the running hash by a fixed constant and XORs in the value's hash,
 * counting null as 0.
 */
namespace Adapters
{
	internal sealed class HashCodeBuilder
	{
		private int _hash;

		public HashCodeBuilder(int value)
		{
			_hash = value;
		}

		public HashCodeBuilder(params object[] objects)
		{
			_hash = unchecked((int) 2166136261);
			MixAll(objects);
		}

		public HashCodeBuilder Mix(int value)
		{
			// Multiplication binds before XOR, and unchecked lets the product wrap instead of
			// throwing.
			_hash = unchecked(_hash * 16777619 ^ value);
			return this;
		}

		public HashCodeBuilder Mix(object value)
		{
			return Mix(value?.GetHashCode() ?? 0);
		}

		public HashCodeBuilder MixAll(params object[] objects)
		{
			if (objects != null)
			{
				foreach (var obj in objects)
				{
					Mix(obj);
				}
			}

			return this;
		}

		public int ToHashCode()
		{
			return _hash;
		}
	}
}
