using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.NData.Providers;
using CyroRex.Reflection;

namespace CyroRex.mPOS.Core.Models.Queries
{
	/// <summary>
	/// A 
	/// <see cref="Currency"/>
	/// query filter.
	/// </summary>
	[ExcludeFromCodeCoverage]
	[DebuggerDisplay("({GetHashCode(),h})")]
	public class CurrencyQueryFilter : QueryFilter<Currency>, IEquatable<CurrencyQueryFilter>
	{
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CurrencyQueryFilter"/>
		/// class.
		/// </summary>
		public CurrencyQueryFilter()
			: this(new NoOpQueryModelFilterOperationProvider())
		{
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CurrencyQueryFilter"/>
		/// class.
		/// </summary>
		/// <param name="operationProvider">
		/// The converter between query model filter and domain.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Argument <paramref name="operationProvider"/> is <c>null</c>.
		/// </exception>
		public CurrencyQueryFilter(IQueryModelFilterOperationProvider operationProvider)
			: base(operationProvider)
		{
			// The names "Label" and "IsDomestic" must match the Currency properties their
			// selectors read.
			Label = GetFilterFor<string>("Label", x => x.Label);
			IsDomestic = GetFilterFor<bool>("IsDomestic", x => x.IsDomestic);
		}

		public IQueryModelMemberFilter<Currency, string> Label { get; }
		public IQueryModelMemberFilter<Currency, bool> IsDomestic { get; }

		#region Equality members to compare by value

		/// <summary>
		/// CurrencyQueryFilter compares by value over Label and IsDomestic.
		/// </summary>
		public override bool Equals(object obj)
		{
			return Equals(obj as CurrencyQueryFilter);
		}

		/// <summary>
		/// A QueryFilter&lt;Currency&gt; of any other type fails the cast and compares unequal.
		/// </summary>
		public override bool Equals(QueryFilter<Currency> other)
		{
			return Equals(other as CurrencyQueryFilter);
		}

		public bool Equals(CurrencyQueryFilter other)
		{
			// by convention, this is always false
			if (ReferenceEquals(other, null))
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Any member added here must also be added to GetHashCode.
			return Equals(Label, other.Label)
				&& Equals(IsDomestic, other.IsDomestic)
				;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// FNV offset basis, wrapped to -2128831035 as an int. Each member is mixed in by
				// multiplying by the FNV prime and XORing in its hash.
				int hashCode = (int)2166136261;

				hashCode = hashCode * 16777619
					^ Label?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ IsDomestic?.GetHashCode() ?? 0;

				return hashCode;
			}
		}

		#endregion
	}

	/// <summary>
	/// A 
	/// <see cref="Currency"/>
	/// query.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class CurrencyQuery : CyroRex.NData.QueryOptions<CurrencyQueryFilter, Currency>
	{
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CurrencyQuery"/>
		/// class.
		/// </summary>
		public CurrencyQuery()
			: this(new SortOptions<Currency>(), new IncludeOptions<Currency>())
		{
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CurrencyQuery"/>
		/// class.
		/// </summary>
		/// <param name="sort">
		/// The sort options.
		/// </param>
		/// <param name="include">
		/// The include options.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Argument <paramref name="sort"/> is <c>null</c>.
		/// <para>-or-</para>
		/// Argument <paramref name="include"/> is <c>null</c>.
		/// </exception>
		public CurrencyQuery(ISortOptions sort, IIncludeOptions include)
			: base(sort, include)
		{
			// Filter always starts as a fresh CurrencyQueryFilter built with the no-op operation
			// provider.
			Filter = new CurrencyQueryFilter();
		}
	}
}
