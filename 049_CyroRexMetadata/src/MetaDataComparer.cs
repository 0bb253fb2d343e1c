/*
 * Compares string-keyed dictionaries of struct values by content: equal means the same keys under
 * a configurable string comparer, each with an equal value. Equality and hashing both sort entries
 * first, so the two dictionaries are matched entry by entry however they enumerate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Metadata;

public class MetaDataComparer<TValue> : IEqualityComparer<IDictionary<string, TValue>>
	where TValue : struct, IMetaValue
{
    public static readonly MetaDataComparer<TValue> Default = new();
    
    public MetaDataComparer()
		: this(Constants.DefaultMetaKeyComparer)
	{
	}
	
    public MetaDataComparer(StringComparer keyComparer)
    {
        this.KeyComparer = keyComparer ?? throw new ArgumentNullException(nameof(keyComparer));
    }
    
    protected StringComparer KeyComparer { get; }
    
    protected bool Equals(TValue left, TValue right) 
		=> left.Equals(right);
    
    public bool Equals(IDictionary<string, TValue>? x, IDictionary<string, TValue>? y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }
        
        if (x is null || y is null)
        {
            return false;
        }
        
        // Equal counts let the loop walk both sorted arrays in step without running past either.
        if (x.Count != y.Count)
        {
            return false;
		}

		var xSorted = Sort(x).ToArray();
        var ySorted = Sort(y).ToArray();
        
        for (int i = 0, count = x.Count; i < count; i++)
        {
            var left = xSorted[i];
            var right = ySorted[i];
            
            // If KeyComparer ignores case, {"A":1} and {"a":1} sort to the same position and match
            // here.
            if (!this.KeyComparer.Equals(left.Key, right.Key))
            {
                return false;
            }
            
            if (!Equals(left.Value, right.Value))
			{
				return false;
			}
		}
		
        return true;
    }

	public int GetHashCode(IDictionary<string, TValue>? dict)
    {
        // Returns 0 for null; Equals treats two nulls as equal.
        if (dict is null)
        {
            return 0;
        }

		var hashCode = new HashCode();
		foreach (KeyValuePair<string, TValue> item in Sort(dict!))
		{   
            // Hashing the key through KeyComparer gives keys it treats as equal the same hash,
            // agreeing with Equals.
            hashCode.Add(item.Key, this.KeyComparer);
            hashCode.Add(item.Value);
		}
		
		return hashCode.ToHashCode();
    }

	/// <summary>
	/// Sorts by key using KeyComparer, then by value using TValue's default ordering.
	/// </summary>
	private IOrderedEnumerable<KeyValuePair<string, TValue>> Sort(IDictionary<string, TValue> items)
		=> items.OrderBy(i => i.Key, this.KeyComparer).ThenBy(i => i.Value);
}
