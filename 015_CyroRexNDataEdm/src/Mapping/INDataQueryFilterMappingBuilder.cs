/*
 * Collects, for one filter type and model type, the mappings that tie a query key to a named
 * filter member and its value type. Every Map overload ends in Map(queryKey, filterName,
 * valueType). The expression overloads read the member name from the lambda and use it as the
 * filter name, and also as the query key when none is given. Mappings stay unique by query key
 * plus filter name, and every change to the list happens under a lock on the list itself. The
 * factory later reads FilterBuilders to turn each mapping into a definition.
 */
namespace CyroRex.NData.Edm.Mapping {
	using System;

	using System.Linq;
	using System.Linq.Expressions;
	using System.Collections.Generic;

	using CyroRex.Collections.Extensions;
	using CyroRex.Reflection.Extensions;
	using CyroRex.Reflection.Helpers;

	using CyroRex.NData.Operations;

	public interface INDataQueryFilterMappingBuilder {

		IEnumerable<INDataQueryModelFilterMappingBuilder> FilterBuilders { get; }

		Type FilterType { get; }

		Type ModelType { get; }

	}

	public interface INDataQueryFilterMappingBuilder<TQueryFilter, TModel> : INDataQueryFilterMappingBuilder
		where TQueryFilter : IQueryFilter<TModel>
		where TModel : class {

		INDataQueryModelFilterMappingBuilder Map( string queryKey, Expression<Func<TQueryFilter, IQueryModelFilter<TModel>>> filterExpression );

		INDataQueryModelFilterMappingBuilder Map<TValue>( string queryKey, Expression<Func<TQueryFilter, IQueryModelMemberFilter<TModel, TValue>>> memberFilterExpression );

		INDataQueryModelFilterMappingBuilder Map( string queryKey, string filterName, Type valueType );

		INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> Map( Expression<Func<TQueryFilter, IQueryModelFilter<TModel>>> filterExpression );

		INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> Map<TValue>( Expression<Func<TQueryFilter, IQueryModelMemberFilter<TModel, TValue>>> memberFilterExpression );

		INDataQueryModelFilterMappingBuilder Map( string filterName, Type valueType );

		bool UnMap( string filterName );

		bool UnMap( string queryKey, string filterName );

		void UnMapByQueryKey( string queryKey );

		void UnMapByFilterName( string filterName );
	}

	internal class NDataQueryFilterMappingBuilder<TQueryFilter, TModel>
		: INDataQueryFilterMappingBuilder<TQueryFilter, TModel>
		where TQueryFilter : IQueryFilter<TModel>
		where TModel : class {

		/// <summary>
		/// Serves as both store and lock object; the nested locks in the Find helpers re-enter
		/// safely because Monitor locks are reentrant on the same thread.
		/// </summary>
		private readonly IList<INDataQueryModelFilterMappingBuilder> mappings;

		public Type FilterType { get; } = typeof( TQueryFilter );

		public Type ModelType { get; } = typeof( TModel );

		public NDataQueryFilterMappingBuilder() {
			mappings = new List<INDataQueryModelFilterMappingBuilder>();
		}

		public IEnumerable<INDataQueryModelFilterMappingBuilder> FilterBuilders {
			// Returns the list itself, not a copy, so later Map or UnMap calls show through to
			// anyone holding it.
			get { return mappings; }
		}

		public INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> Map( Expression<Func<TQueryFilter, IQueryModelFilter<TModel>>> memberExpression ) {
			var memberInfo = ReflectionHelper.GetPropertyOrFieldInfo( memberExpression );
			// Example: x => x.Name maps query key "Name" to filter "Name", with the type
			// GetUnderlyingType reports for that member; the cast back to the generic interface
			// succeeds only if the returned builder implements it.
			return (INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel>) Map( memberInfo.Name, memberInfo.Name, memberInfo.GetUnderlyingType() );
		}

		public INDataQueryModelFilterMappingBuilder Map( string queryKey, Expression<Func<TQueryFilter, IQueryModelFilter<TModel>>> memberExpression ) {
			var memberInfo = ReflectionHelper.GetPropertyOrFieldInfo( memberExpression );
			return Map( queryKey, memberInfo.Name, memberInfo.GetUnderlyingType() );
		}

		public INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel> Map<TValue>( Expression<Func<TQueryFilter, IQueryModelMemberFilter<TModel, TValue>>> memberFilterExpression ) {
			var memberInfo = ReflectionHelper.GetPropertyOrFieldInfo( memberFilterExpression );
			// Unlike the IQueryModelFilter overloads, the value type here comes from TValue, not
			// from the member.
			return (INDataQueryModelFilterMappingBuilder<TQueryFilter, TModel>) Map( memberInfo.Name, memberInfo.Name, typeof( TValue ) );
		}

		public INDataQueryModelFilterMappingBuilder Map<TValue>( string queryKey, Expression<Func<TQueryFilter, IQueryModelMemberFilter<TModel, TValue>>> memberFilterExpression ) {
			var memberInfo = ReflectionHelper.GetPropertyOrFieldInfo( memberFilterExpression );
			return Map( queryKey, memberInfo.Name, typeof( TValue ) );
		}

		public INDataQueryModelFilterMappingBuilder Map( string filterName, Type valueType ) {
			return Map( filterName, filterName, valueType );
		}

		public INDataQueryModelFilterMappingBuilder Map( string queryKey, string filterName, Type valueType ) {
			lock( mappings ) {
				var builder = FindMapping( queryKey, filterName );
				// Mapping the same pair again with the same value type returns the existing
				// builder, so fluent settings made earlier persist.
				if( builder == null ) {
					builder = new NDataQueryModelFilterMappingBuilder<TQueryFilter, TModel>( this, queryKey, filterName, valueType );
					mappings.Add( builder );
				}
				else if( builder.ValueType != valueType ) {
					throw new InvalidOperationException( "Mapping with provided query key and filter name already exists, but with different value type." );
				}

				return builder;
			}

		}

		public bool UnMap( string filterName ) {
			// Mirrors Map(filterName, valueType), which also uses the filter name as the query
			// key.
			return UnMap( filterName, filterName );
		}

		public bool UnMap( string queryKey, string filterName ) {
			lock( mappings ) {
				var builder = FindMapping( queryKey, filterName );
				if( builder != null ) {
					return mappings.Remove( builder );
				}
				return false;
			}
		}

		public void UnMapByQueryKey( string queryKey ) {
			lock( mappings ) {

				// The matches are copied to an array first, so removing from the list does not
				// disturb the enumeration; no match means nothing is removed.
				FindMappingByQueryKey( queryKey )
					.ForEach( i => {
						mappings.Remove( i );
					} )
					;
			}
		}

		public void UnMapByFilterName( string filterName ) {
			lock( mappings ) {

				FindMappingsByFilterName( filterName )
					.ForEach( i => {
						mappings.Remove( i );
					} )
					;
			}
		}

		private INDataQueryModelFilterMappingBuilder FindMapping( string queryKey, string filterName ) {
			lock( mappings ) {
				// SingleOrDefault would throw on two matches, but Map keeps pairs unique, so at
				// most one exists.
				return mappings
					.SingleOrDefault( i => i.QueryKey == queryKey && i.FilterName == filterName )
					;
			}
		}

		private INDataQueryModelFilterMappingBuilder[] FindMappingByQueryKey( string queryKey ) {
			lock( mappings ) {
				return mappings
					.Where( i => i.QueryKey == queryKey )
					.ToArray()
					;
			}
		}

		private IEnumerable<INDataQueryModelFilterMappingBuilder> FindMappingsByFilterName( string filterName ) {
			lock( mappings ) {
				return mappings
					.Where( i => i.FilterName == filterName )
					.ToArray()
					;
			}
		}
	}
}
