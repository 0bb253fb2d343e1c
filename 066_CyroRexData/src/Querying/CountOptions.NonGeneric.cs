/*
 * Count-query options bound to one model type, with an optional filter and optional pagination.
 * The Filter setter checks that a filter's model type fits ModelType. Equality and hashing combine
 * ModelType, Filter and Pagination, and any ICountOptions is accepted as the other side of a
 * comparison.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using CyroRex.Data.Resources;

namespace CyroRex.Data.Querying
{
	public class CountOptions: ICountOptions, IEquatable<ICountOptions>, IEquatable<CountOptions>
	{
		private IQueryFilter filter;

		public CountOptions(Type modelType)
		{
			ModelType = modelType;
		}

		public Type ModelType { get; }
		public Pagination? Pagination { get; set; }
		public IQueryFilter Filter {
			get => filter;
			set {
				// Null clears the filter. Otherwise the filter's ModelType must be ModelType or
				// derive from or implement it: a filter for a subclass fits options for its base,
				// and the reverse throws ArgumentException.
				if (value is not null && !ModelType.GetTypeInfo().IsAssignableFrom(value.ModelType))
					throw new ArgumentException(Messages.ModelTypeMismatch, nameof(value));
				filter = value;
			}
		}

		public override bool Equals(object obj)
			=> obj is ICountOptions other
				&& Equals(other);

		/// <summary>
		/// Filter is compared through object.Equals, so two null filters match, and Pagination is
		/// compared through its nullable value.
		/// </summary>
		private bool Equals(ICountOptions other)
			=> ReferenceEquals(this, other) || (other != null
				&& ModelType == other.ModelType
				&& Equals(Filter, other.Filter)
				&& Equals(Pagination, other.Pagination));

		public bool Equals(CountOptions other)
			=> Equals((ICountOptions)other);

		public override int GetHashCode()
		{
			unchecked
			{
				int hash = (int)2166136261;
				hash = (hash * 16777619) ^ ModelType.GetHashCode();
				hash = ((hash * 16777619) ^ Filter?.GetHashCode()) ?? 0;
				hash = ((hash * 16777619) ^ Pagination?.GetHashCode()) ?? 0;
				return hash;
			}
		}

		bool IEquatable<ICountOptions>.Equals(ICountOptions other) => Equals(other);
	}
}
