/*
 * Keeps one mapping builder per filter type and, on the first request, turns them all into a
 * model. Map returns the existing builder for a filter type or creates and stores a new one, and
 * UnMap removes it. GetEdmModel builds the model once through a Lazy: it snapshots every builder
 * and each of its mappings into definitions and checks that each has a default operation name. Map
 * and UnMap calls made after that first GetEdmModel call do not change the model it returns.
 */
namespace CyroRex.NData.Edm.Mapping {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public interface INDataQueryFilterMappingBuilderFactory {

		INDataQueryFilterMappingBuilder<TQueryFilter, TModel> Map<TQueryFilter, TModel>()
			where TQueryFilter : IQueryFilter<TModel>
			where TModel : class
			;

		bool UnMap<TQueryFilter>()
			where TQueryFilter : IQueryFilter
			;

		INDataEdmModel GetEdmModel();
	}

	public sealed class NDataQueryFilterMappingBuilderFactory : INDataQueryFilterMappingBuilderFactory {
		private readonly IList<INDataQueryFilterMappingBuilder> builders;

		/// <summary>
		/// Lazy in its default thread-safe mode runs the factory once; if validation throws, that
		/// exception is cached and rethrown on every later call.
		/// </summary>
		private readonly Lazy<INDataEdmModel> lazyNDataEdmModel;

		public NDataQueryFilterMappingBuilderFactory() {
			builders = new List<INDataQueryFilterMappingBuilder>();
			lazyNDataEdmModel = new Lazy<INDataEdmModel>( CreateNDataEdmModel );
		}

		public INDataQueryFilterMappingBuilder<TQueryFilter, TModel> Map<TQueryFilter, TModel>()
			where TQueryFilter : IQueryFilter<TModel>
			where TModel : class {
			lock( builders ) {
				// Lookup is by filter type only, so a second Map with the same filter type returns
				// the first builder.
				var builder = Find<TQueryFilter, TModel>( typeof( TQueryFilter ) );
				if( builder == null ) {
					builder = CreateBuilder<TQueryFilter, TModel>();
					builders.Add( builder );
				}
				return builder;
			}

		}

		public bool UnMap<TQueryFilter>()
			where TQueryFilter : IQueryFilter {
			lock( builders ) {
				// Removes whatever builder is registered for the filter type, regardless of its
				// model type.
				var builder = Find( typeof( TQueryFilter ) );
				if( builder != null ) {
					return builders.Remove( builder );
				}
				return false;
			}
		}

		public INDataEdmModel GetEdmModel() {
			return lazyNDataEdmModel.Value;
		}

		private INDataEdmModel CreateNDataEdmModel() {
			var definitions = new List<NDataEdmQueryFilterDefinition>();

			// Works on array copies of the builders and their mappings, so the definitions reflect
			// the state at this moment.
			var builderArray = builders.ToArray();
			foreach( var builder in builderArray ) {
				var filterBuilderDefinitions = new List<NDataEdmQueryModelFilterDefinition>();

				var filterBuilderArray = builder.FilterBuilders.ToArray();
				foreach( var filterBuilder in filterBuilderArray ) {
					var definition = new NDataEdmQueryModelFilterDefinition( filterBuilder.QueryKey, filterBuilder.FilterName, filterBuilder.ValueType ) {
							DefaultOperationName = filterBuilder.DefaultOperationName,
							AllowsMultiValue = filterBuilder.AllowsMultiValue,
							AllowsMultiValueNData = filterBuilder.AllowsMultiValueNData,
							AllowsNData = filterBuilder.AllowsNData
						};

					ValidateDefinition( definition );

					filterBuilderDefinitions.Add( definition );
				}

				var filterDefinition = new NDataEdmQueryFilterDefinition( builder.FilterType, builder.ModelType, filterBuilderDefinitions );

				definitions.Add( filterDefinition );
			}

			return new NDataEdmModel( definitions );
		}

		private void ValidateDefinition( NDataEdmQueryModelFilterDefinition definition ) {

			// Catches mappings whose default was cleared, for example through
			// UnsetDefaultOperationName, or was set to an empty string.
			if( string.IsNullOrEmpty( definition.DefaultOperationName ) ) {
				throw new InvalidOperationException( "DefaultOperationName is mandatory." );
			}
		}

		private INDataQueryFilterMappingBuilder<TQueryFilter, TModel> CreateBuilder<TQueryFilter, TModel>()
			where TQueryFilter : IQueryFilter<TModel>
			where TModel : class {
			return new NDataQueryFilterMappingBuilder<TQueryFilter, TModel>();
		}

		private INDataQueryFilterMappingBuilder<TQueryFilter, TModel> Find<TQueryFilter, TModel>( Type filterType ) 
			where TQueryFilter : IQueryFilter<TModel>
			where TModel : class {
			lock( builders ) {
				return (INDataQueryFilterMappingBuilder<TQueryFilter, TModel>)Find( filterType );
			}
		}

		private INDataQueryFilterMappingBuilder Find( Type filterType ) {
			lock( builders ) {
				return builders
					.FirstOrDefault( i => i.FilterType == filterType )
					;
			}
		}
	}
}
