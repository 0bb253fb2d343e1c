/*
 * Builds the query model for Company records: a filter object with one member filter per
 * filterable Company property plus a free-text search filter, and a query type that attaches that
 * filter to sort and include options. Search runs from CompanySearchQueryModelFilter through
 * CompanySearchFilterOperation, whose argument is copied into a nested, lock-guarded
 * CompanySearchFilter each time a company is tested. CompanyQueryFilter compares and hashes by the
 * values of all its filters, so two separately built filters with equal settings count as equal.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.NData;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;
using CyroRex.Reflection;

namespace CyroRex.mPOS.Core.Models.Queries
{
	/// <summary>
	/// Single-argument operation whose string argument is the search text; a company passes when
	/// the nested filter finds a match in any of four identifying fields.
	/// </summary>
	public class CompanySearchFilterOperation : SingleArgumentQueryModelFilterOperation<string, Company>
	{
		/// <summary>
		/// Created once per operation and reused by every PassesValue call rather than rebuilt for
		/// each company.
		/// </summary>
		private readonly CompanySearchFilter filter;

		/// <summary>
		/// Starts with string.Empty as the search text, not null.
		/// </summary>
		public CompanySearchFilterOperation()
			: this(string.Empty)
		{
		}

		public CompanySearchFilterOperation(string search)
			: base(search)
		{
			// The nested filter is seeded with the same text given to the base constructor, so Arg
			// and filter.Search agree right after construction.
			filter = new CompanySearchFilter { Search = search };
		}

		/// <summary>
		/// Evaluates to "Company.Search".
		/// </summary>
		public override string OperationName => $"{nameof(Company)}.{nameof(Search)}";

		/// <summary>
		/// Represents the filter value.
		/// </summary>
		public string Search
		{
			// Search is only a typed view of the base Arg; setting it does not touch the nested
			// filter, which is brought up to date in PassesValue.
			get => Arg;
			set => Arg = value;
		}

		protected override bool PassesValue(Company company)
		{
			// Copying Arg here keeps the nested filter current after Search has been changed since
			// construction; the setter returns early when the text is unchanged.
			filter.Search = Search;

			return filter.Passes(company);
		}

		/// <summary>
		/// Matches a company against one search string across Name, CRN, VatId and TaxId, with
		/// every access to that string serialised through syncRoot.
		/// </summary>
		[ExcludeFromCodeCoverage]
		[DebuggerDisplay("({" + nameof(Search) + ",nq})")]
		public class CompanySearchFilter : IFilter<Company>
		{
			private string search = null;
			/// <summary>
			/// Guards every read and write of search, so one Passes call uses a single value for
			/// all four field tests.
			/// </summary>
			private readonly object syncRoot = new object();

			public string Search
			{
				get { lock (syncRoot) return search; }
				// string.Equals decides sameness, so equal text, or null replaced by null, leaves
				// the field untouched.
				set { lock (syncRoot) { if (string.Equals(search, value)) return; search = value; } }
			}

			public bool Passes(Company company)
			{
				// A null company is rejected with an exception, while null fields on a company are
				// tolerated below.
				if (company == null) throw new ArgumentNullException(nameof(company));

				lock (syncRoot)
				{
					// Each field is tested only when non-null, and "== true" turns a null result
					// into a miss; the first match ends the test, so a company whose Name matches
					// never has CRN, VatId or TaxId checked, and one with all four fields null
					// fails.
					return company.Name?.IsLike(search) == true
						|| company.CRN?.IsLike(search) == true
						|| company.VatId?.IsLike(search) == true
						|| company.TaxId?.IsLike(search) == true
						;
				}
			}
		}
	}

	/// <summary>
	/// Wraps one CompanySearchFilterOperation over a string argument, giving the search a named
	/// filter slot in CompanyQueryFilter.
	/// </summary>
	public class CompanySearchQueryModelFilter : SingleOperationQueryModelFilter<CompanySearchFilterOperation, string, Company>
	{
		public CompanySearchQueryModelFilter()
		{
		}

		public CompanySearchQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
			: base(filterName, operationProvider)
		{
		}
	}

	/// <summary>
	/// A 
	/// <see cref="Company"/>
	/// query filter.
	/// </summary>
	[ExcludeFromCodeCoverage]
	[DebuggerDisplay("({GetHashCode(),h})")]
	public class CompanyQueryFilter : QueryFilter<Company>, IEquatable<CompanyQueryFilter>
	{
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CompanyQueryFilter"/>
		/// class.
		/// </summary>
		public CompanyQueryFilter()
			: this(new NoOpQueryModelFilterOperationProvider())
		{
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CompanyQueryFilter"/>
		/// class.
		/// </summary>
		/// <param name="operationProvider">
		/// The converter between query model filter and domain.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Argument <paramref name="operationProvider"/> is <c>null</c>.
		/// </exception>
		public CompanyQueryFilter(IQueryModelFilterOperationProvider operationProvider)
			: base(operationProvider)
		{
			// Each filter name is a string literal paired with a property selector, so renaming a
			// Company property does not rename its filter.
			Id = GetFilterFor<string>("Id", x => x.Id);
			CRN = GetFilterFor<string>("CRN", x => x.CRN);
			Name = GetFilterFor<string>("Name", x => x.Name);
			VatId = GetFilterFor<string>("VatId", x => x.VatId);
			TaxId = GetFilterFor<string>("TaxId", x => x.TaxId);
			Type = GetFilterFor<CompanyType>("Type", x => x.Type);
			IsTaxPayer = GetFilterFor<bool>("IsTaxPayer", x => x.IsTaxPayer);
			IsActive = GetFilterFor<bool>("IsActive", x => x.IsActive);
			IsDefault = GetFilterFor<bool>("IsDefault", x => x.IsDefault);
			DiscountRate = GetFilterFor<decimal>("DiscountRate", x => x.DiscountRate);
			DueDays = GetFilterFor<uint?>("DueDays", x => x.DueDays);

			// Search is not a property filter, so it is built directly with the same operation
			// provider the member filters use.
			Search = new CompanySearchQueryModelFilter("Search", operationProvider);

			// Registers the search filter with the base QueryFilter under the same name it was
			// constructed with.
			AddFilter("Search", Search);
		}

		public IQueryModelMemberFilter<Company, string> Id { get; }
		public IQueryModelMemberFilter<Company, string> CRN { get; }
		public IQueryModelMemberFilter<Company, string> Name { get; }
		public IQueryModelMemberFilter<Company, string> VatId { get; }
		public IQueryModelMemberFilter<Company, string> TaxId { get; }
		public IQueryModelMemberFilter<Company, CompanyType> Type { get; }
		public IQueryModelMemberFilter<Company, bool> IsTaxPayer { get; }
		public IQueryModelMemberFilter<Company, bool> IsActive { get; }
		public IQueryModelMemberFilter<Company, bool> IsDefault { get; }
		public IQueryModelMemberFilter<Company, decimal> DiscountRate { get; }
		public IQueryModelMemberFilter<Company, uint?> DueDays { get; }
		public CompanySearchQueryModelFilter Search { get; }

		#region Equality members to compare by value

		public override bool Equals(object obj)
		{
			return Equals(obj as CompanyQueryFilter);
		}

		public override bool Equals(QueryFilter<Company> other)
		{
			return Equals(other as CompanyQueryFilter);
		}

		/// <summary>
		/// Compares all twelve filters pairwise with static object.Equals, so two nulls count as
		/// equal and otherwise the filter's own Equals decides; the chain stops at the first
		/// difference.
		/// </summary>
		public bool Equals(CompanyQueryFilter other)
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

			return Equals(Id, other.Id)
				&& Equals(CRN, other.CRN)
				&& Equals(Name, other.Name)
				&& Equals(VatId, other.VatId)
				&& Equals(TaxId, other.TaxId)
				&& Equals(Type, other.Type)
				&& Equals(IsTaxPayer, other.IsTaxPayer)
				&& Equals(IsActive, other.IsActive)
				&& Equals(IsDefault, other.IsDefault)
				&& Equals(DiscountRate, other.DiscountRate)
				&& Equals(DueDays, other.DueDays)

				&& Equals(Search, other.Search)
				;
		}

		/// <summary>
		/// Folds each filter's hash, in the same order Equals compares them, into a running value
		/// by multiply-then-xor inside unchecked, so overflow wraps instead of throwing.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = (int)2166136261;

				hashCode = hashCode * 16777619
					^ Id?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ CRN?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ Name?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ VatId?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ TaxId?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ Type?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ IsTaxPayer?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ IsActive?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ IsDefault?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ DiscountRate?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ DueDays?.GetHashCode() ?? 0;

				hashCode = hashCode * 16777619
					^ Search?.GetHashCode() ?? 0;

				return hashCode;
			}
		}

		#endregion
	}

	/// <summary>
	/// A 
	/// <see cref="Company"/>
	/// query.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class CompanyQuery : CyroRex.NData.QueryOptions<CompanyQueryFilter, Company>
	{
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CompanyQuery"/>
		/// class.
		/// </summary>
		public CompanyQuery()
			: this(new SortOptions<Company>(), new IncludeOptions<Company>())
		{
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CompanyQuery"/>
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
		public CompanyQuery(ISortOptions sort, IIncludeOptions include)
			: base(sort, include)
		{
			// Always uses the parameterless CompanyQueryFilter constructor, so the filter gets a
			// NoOpQueryModelFilterOperationProvider whatever sort and include options were passed.
			Filter = new CompanyQueryFilter();
		}
	}
}
