namespace CyroRex.NData.Edm.Mapping {
	using System;
	using System.Linq.Expressions;

	/// <summary>
	/// A query key to filter mapping of one filter type, from which the next member of that filter can be mapped, so
	/// the mappings of a filter are written as one chain.
	/// </summary>
	public interface INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> : INDataQueryModelFilterMappingBuilder
		where TQueryFilter : IQueryFilter<TModel>
		where TModel : class {

		/// <summary>
		/// Maps the next member of the same filter, so mappings can be chained.
		/// </summary>
		INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> Map( Expression<Func<TQueryFilter, IQueryModelFilter<TModel>>> filterExpression );

		INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> Map<TValue>( Expression<Func<TQueryFilter, IQueryModelMemberFilter<TModel, TValue>>> memberFilterExpression );

		/// <summary>
		/// Redeclared with new so that chaining keeps the generic builder type.
		/// </summary>
		new INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> SetDefaultOperationName( string name );

		new INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> EnableMultiValue();

		new INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> EnableNData();

		new INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> EnableMultiValueNData();
	}

	internal class NDataQueryModelFilterMappingBuilder<TQueryFilter, TModel>
		: NDataQueryModelFilterMappingBuilder, INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel>
		where TQueryFilter : IQueryFilter<TModel>
		where TModel : class {

		private readonly INDataQueryFilterMappingBuilder<TQueryFilter, TModel> filterBuilder;

		public NDataQueryModelFilterMappingBuilder( INDataQueryFilterMappingBuilder<TQueryFilter, TModel> filterBuilder, string queryKey, string filterName, Type valueType )
			: base( queryKey, filterName, valueType ) {
			// Required, because both Map overloads forward to it.
			this.filterBuilder = filterBuilder ?? throw new ArgumentNullException( nameof( filterBuilder ) );
		}

		/// <summary>
		/// Forwards to the filter builder, so the chain goes on with the builder of the newly
		/// mapped member, not this one.
		/// </summary>
		public INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> Map( Expression<Func<TQueryFilter, IQueryModelFilter<TModel>>> filterExpression )
			=> filterBuilder.Map( filterExpression );

		public INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> Map<TValue>( Expression<Func<TQueryFilter, IQueryModelMemberFilter<TModel, TValue>>> memberFilterExpression )
			=> filterBuilder.Map( memberFilterExpression );

		/// <summary>
		/// Hides the base method, which returns the non-generic builder. It applies the base
		/// setting and returns this, so the generic chain continues. The three methods below follow
		/// the same pattern.
		/// </summary>
		public new INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> SetDefaultOperationName( string name ) {
			base.SetDefaultOperationName( name );
			return this;
		}

		public new INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> EnableMultiValue() {
			base.EnableMultiValue();
			return this;
		}

		public new INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> EnableNData() {
			base.EnableNData();
			return this;
		}

		public new INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> EnableMultiValueNData() {
			base.EnableMultiValueNData();
			return this;
		}
	}
}
