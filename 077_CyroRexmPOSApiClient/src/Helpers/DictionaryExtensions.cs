using System.Collections.Generic;

namespace CyroRex.mPOS.ApiClient.Helpers
{
	internal static class DictionaryExtensions
	{
		/// <summary>
		/// A new dictionary with this dictionary's entries and then the other's; on a key in both,
		/// the other's value is kept.
		/// </summary>
		public static Dictionary<TKey, TValue> MergeLeft<TKey, TValue>(this Dictionary<TKey, TValue> self, IDictionary<TKey, TValue> other)
		{
			var result = new Dictionary<TKey, TValue>(self, self.Comparer);
			foreach (var pair in other)
				result[pair.Key] = pair.Value;

			return result;
		}
	}
}
