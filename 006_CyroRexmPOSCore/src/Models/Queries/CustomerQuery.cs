/*
 * Builds the query model for Customer records: member filters for nine Customer properties, two
 * custom filters (one selecting customers by expiry state, one doing free-text search), and a
 * query type that attaches the filter to sort and include options. Each custom filter is a
 * single-operation query model filter wrapping an operation whose argument is the value to match.
 * The search operation copies that argument into a nested, lock-guarded filter before every test.
 * CustomerQueryFilter builds both custom filters with its own operation provider, registers them
 * with AddFilter, and includes them in value equality and hashing.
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
	/// Operation whose boolean argument is the expiry state a customer must have to pass.
	/// </summary>
	public class CustomerIsExpiredFilterOperation : SingleArgumentQueryModelFilterOperation<bool, Customer>
	{
		/// <summary>
		/// Leaves the argument at whatever the base parameterless constructor sets.
		/// </summary>
		public CustomerIsExpiredFilterOperation()
			: base()
		{
		}

		public CustomerIsExpiredFilterOperation(bool isExpired)
			: base(isExpired)
		{
		}

		/// <summary>
		/// Evaluates to "Customer.IsExpired".
		/// </summary>
		public override string OperationName => $"{nameof(Customer)}.{nameof(IsExpired)}";

		public bool IsExpired
		{
			get => Arg;
			set => Arg = value;
		}

		/// <summary>
		/// A customer passes only when its own IsExpired equals the requested value: with IsExpired
		/// set to false, an expired customer fails and a current one passes.
		/// </summary>
		protected override bool PassesValue(Customer customer)
		{
			// A customer equal to default(Customer) fails whichever state is requested, instead of
			// raising an exception.
			if (customer == default(Customer))
			{
				return false;
			}

			var expired = customer.IsExpired;

			return IsExpired == expired;
		}
	}

	/// <summary>
	/// Single-operation filter giving the expiry operation a named slot in CustomerQueryFilter.
	/// </summary>
	public class CustomerIsExpiredQueryModelFilter : SingleOperationQueryModelFilter<CustomerIsExpiredFilterOperation, bool, Customer>
	{
		public CustomerIsExpiredQueryModelFilter()
		{
		}

		public CustomerIsExpiredQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
			: base(filterName, operationProvider)
		{
		}
	}

	/// <summary>
	/// Search operation for customers, built the same way as the company search: the string
	/// argument is copied into a reused nested filter at test time.
	/// </summary>
	public class CustomerSearchFilterOperation : SingleArgumentQueryModelFilterOperation<string, Customer>
	{
		private readonly CustomerSearchFilter filter;

		public CustomerSearchFilterOperation()
			: this(string.Empty)
		{
		}

		/// <summary>
		/// Seeds the nested filter with the same text given to the base, so Arg and filter.Search
		/// agree right after construction.
		/// </summary>
		public CustomerSearchFilterOperation(string search)
			: base(search)
		{
			filter = new CustomerSearchFilter { Search = search };
		}

		/// <summary>
		/// Evaluates to "Customer.Search".
		/// </summary>
		public override string OperationName => $"{nameof(Customer)}.{nameof(Search)}";

		/// <summary>
		/// Represents the filter value.
		/// </summary>
		public string Search
		{
			// Search only reads and writes the base Arg; the nested filter is not updated until
			// PassesValue runs.
			get => Arg;
			set => Arg = value;
		}

		protected override bool PassesValue(Customer customer)
		{
			// Brings the nested filter in line with the current Arg before testing; a repeated
			// value is ignored by the setter.
			filter.Search = Search;

			return filter.Passes(customer);
		}

		/// <summary>
		/// Matches a customer against one search string across Name, CRN, VatId and TaxId, with
		/// access to that string serialised through syncRoot.
		/// </summary>
		[ExcludeFromCodeCoverage]
		[DebuggerDisplay("({" + nameof(Search) + ",nq})")]
		public class CustomerSearchFilter : IFilter<Customer>
		{
			private string search = null;
			/// <summary>
			/// Serialises all access to search so one Passes call uses a single value for all four
			/// field tests.
			/// </summary>
			private readonly object syncRoot = new object();

			public string Search
			{
				get { lock (syncRoot) return search; }
				set { lock (syncRoot) { if (string.Equals(search, value)) return; search = value; } }
			}

			public bool Passes(Customer customer)
			{
				// Unlike the expiry operation, which returns false for a default customer, this
				// filter throws ArgumentNullException.
				if (customer == default(Customer)) throw new ArgumentNullException(nameof(customer));

				lock (syncRoot)
				{
					// Null fields are skipped and count as a miss; the first field that matches
					// ends the test, and a customer with all four fields null fails.
					return customer.Name?.IsLike(search) == true
						|| customer.CRN?.IsLike(search) == true
						|| customer.VatId?.IsLike(search) == true
						|| customer.TaxId?.IsLike(search) == true
						;
				}
			}
		}
	}

	public class CustomerSearchQueryModelFilter : SingleOperationQueryModelFilter<CustomerSearchFilterOperation, string, Customer>
	{
		public CustomerSearchQueryModelFilter()
		{
		}

		public CustomerSearchQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
			: base(filterName, operationProvider)
		{
		}
	}

	/// <summary>
	/// A
	/// <see cref="Customer"/>
	/// query filter.
	/// </summary>
	[ExcludeFromCodeCoverage]
	[DebuggerDisplay("({GetHashCode(),h})")]
	public class CustomerQueryFilter : QueryFilter<Customer>, IEquatable<CustomerQueryFilter>
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="CustomerQueryFilter"/>
		/// class.
		/// </summary>
		public CustomerQueryFilter()
			: this(new NoOpQueryModelFilterOperationProvider())
		{
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="CustomerQueryFilter"/>
		/// class.
		/// </summary>
		/// <param name="operationProvider">
		/// The converter between query model filter and domain.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Argument <paramref name="operationProvider"/> is <c>null</c>.
		/// </exception>
		public CustomerQueryFilter(IQueryModelFilterOperationProvider operationProvider)
			: base(operationProvider)
		{
			// Names are string literals paired with property selectors; ExpirationDate is exposed
			// as a plain DateTime? member filter alongside the separate IsExpired filter built
			// below.
			CardId = GetFilterFor<string>("CardId", x => x.CardId);
			CreditRate = GetFilterFor<decimal>("CreditRate", x => x.CreditRate);
			CRN = GetFilterFor<string>("CRN", x => x.CRN);
			DiscountRate = GetFilterFor<decimal>("DiscountRate", x => x.DiscountRate);
			IsActive = GetFilterFor<bool>("IsActive", x => x.IsActive);
			Name = GetFilterFor<string>("Name", x => x.Name);
			VatId = GetFilterFor<string>("VatId", x => x.VatId);
			TaxId = GetFilterFor<string>("TaxId", x => x.TaxId);
			ExpirationDate = GetFilterFor<DateTime?>("ExpirationDate", x => x.ExpirationDate);

			// The custom filters are built with the same provider the member filters use, because
			// they do not come from GetFilterFor.
			IsExpired = new CustomerIsExpiredQueryModelFilter("IsExpired", operationProvider);
			Search = new CustomerSearchQueryModelFilter("Search", operationProvider);

			// Registers both custom filters under the names they were constructed with.
			AddFilter("IsExpired", IsExpired);
			AddFilter("Search", Search);
		}

		public IQueryModelMemberFilter<Customer, string> CardId { get; }
		public IQueryModelMemberFilter<Customer, decimal> CreditRate { get; }
		public IQueryModelMemberFilter<Customer, string> CRN { get; }
		public IQueryModelMemberFilter<Customer, decimal> DiscountRate { get; }
		public IQueryModelMemberFilter<Customer, bool> IsActive { get; }
		public IQueryModelMemberFilter<Customer, string> Name { get; }
		public IQueryModelMemberFilter<Customer, string> VatId { get; }
		public IQueryModelMemberFilter<Customer, string> TaxId { get; }
		public IQueryModelMemberFilter<Customer, DateTime?> ExpirationDate { get; }

		public CustomerIsExpiredQueryModelFilter IsExpired { get; }
		public CustomerSearchQueryModelFilter Search { get; }

		#region Equality members to compare by value

		public override bool Equals(object obj)
		{
			return Equals(obj as CustomerQueryFilter);
		}

		public override bool Equals(QueryFilter<Customer> other)
		{
			return Equals(other as CustomerQueryFilter);
		}

		/// <summary>
		/// Compares all eleven filters with static object.Equals, treating two nulls as equal and
		/// stopping at the first difference.
		/// </summary>
		public bool Equals(CustomerQueryFilter other)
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

			return Equals(CardId, other.CardId)
				&& Equals(CreditRate, other.CreditRate)
				&& Equals(CRN, other.CRN)
				&& Equals(DiscountRate, other.DiscountRate)
				&& Equals(IsActive, other.IsActive)
				&& Equals(Name, other.Name)
				&& Equals(VatId, other.VatId)
				&& Equals(TaxId, other.TaxId)
				&& Equals(ExpirationDate, other.ExpirationDate)

				&& Equals(IsExpired, other.IsExpired)
				&& Equals(Search, other.Search)
				;
		}

		/// <summary>
		/// Hashes the filters in the same order Equals compares them, multiplying and xoring inside
		/// unchecked so overflow wraps instead of throwing.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = (int)2166136261;

				hashCode = hashCode * 16777619
					^ CardId?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ CreditRate?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ CRN?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ DiscountRate?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ IsActive?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ Name?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ VatId?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ TaxId?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ ExpirationDate?.GetHashCode() ?? 0;

				hashCode = hashCode * 16777619
					^ IsExpired?.GetHashCode() ?? 0;
				hashCode = hashCode * 16777619
					^ Search?.GetHashCode() ?? 0;
				return hashCode;
			}
		}

		#endregion
	}

	/// <summary>
	/// A 
	/// <see cref="Customer"/>
	/// query.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class CustomerQuery : CyroRex.NData.QueryOptions<CustomerQueryFilter, Customer>
	{
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CustomerQuery"/>
		/// class.
		/// </summary>
		public CustomerQuery()
			: this(new SortOptions<Customer>(), new IncludeOptions<Customer>())
		{
		}

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CustomerQuery"/>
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
		public CustomerQuery(ISortOptions sort, IIncludeOptions include)
			: base(sort, include)
		{
			// Filter always comes from the parameterless constructor and so uses a
			// NoOpQueryModelFilterOperationProvider, independent of the sort and include
			// arguments.
			Filter = new CustomerQueryFilter();
		}
	}
}
