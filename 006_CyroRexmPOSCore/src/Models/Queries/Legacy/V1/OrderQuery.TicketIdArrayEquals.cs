using System.Linq;

namespace CyroRex.mPOS.Core.Models.Queries.Legacy.V1
{
	public sealed partial class OrderQuery
	{
		private partial class TicketIdArrayEqualityComparer
		{
			/// <summary>
			/// The same ids in the same order, as the hash code folds them.
			/// </summary>
			public bool Equals(string[] x, string[] y)
			{
				if (ReferenceEquals(x, y))
					return true;

				if (x == null || y == null)
					return false;

				return x.SequenceEqual(y);
			}
		}
	}
}
