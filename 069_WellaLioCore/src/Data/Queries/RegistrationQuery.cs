/*
 * Pairs a required registration filter with pagination, so a query can be compared and hashed as
 * one value. Two queries are equal only when both their filters and their pagination are equal.
 */
using Adapters;
using System;

namespace WellaLio.Core.Data.Queries
{
	public sealed class RegistrationQuery : Query<RegistrationFilter>, IEquatable<RegistrationQuery>
	{
		private readonly RegistrationFilter _filter;

		/// <summary>
		/// The parameterless query uses Pagination.All and an empty filter, which Matches accepts
		/// for every exchange.
		/// </summary>
		public RegistrationQuery()
			: this(new RegistrationFilter())
		{
		}

		public RegistrationQuery(RegistrationFilter filter)
			: this(filter, Pagination.All)
		{
		}

		public RegistrationQuery(RegistrationFilter filter, Pagination pagination)
		{
			// A null filter is rejected here, so Filter is never null afterwards.
			_filter = filter ?? throw new ArgumentNullException(nameof(filter));
			this.Pagination = pagination;
		}

		public override RegistrationFilter Filter => _filter;

		public override bool Equals(object obj)
		{
			return this.Equals(obj as RegistrationQuery);
		}

		public bool Equals(RegistrationQuery other)
		{
			return Equals(this, other);
		}

		public static bool Equals(RegistrationQuery first, RegistrationQuery second)
		{
			if (ReferenceEquals(first, second))
			{
				return true;
			}

			if (first == null || second == null)
			{
				return false;
			}

			return RegistrationFilter.Equals(first.Filter, second.Filter) &&
				   Pagination.Equals(first.Pagination, second.Pagination);
		}

		public override int GetHashCode()
		{
			// Filter and pagination hashes are mixed in that order, consistent with Equals using
			// both.
			return new HashCodeBuilder().Mix(Filter).Mix(this.Pagination).ToHashCode();
		}
	}
}
