/*
 * Holds one mapping's settings: a query key, a filter name and a value type fixed at construction,
 * plus a default operation name and three flags the caller can change. The Set, Enable, Disable
 * and Unset methods write the matching property and return the same instance, so calls can be
 * chained. The factory copies these values into a definition when the model is first built, so it
 * does not see changes made after that.
 */
namespace CyroRex.NData.Edm.Mapping {
	using System;

	using CyroRex.NData.Operations;

	public interface INDataQueryModelFilterMappingBuilder {

		string QueryKey { get; }

		string FilterName { get; }

		Type ValueType { get; }

		string DefaultOperationName { get; set; }

		bool AllowsMultiValue { get; set; }

		bool AllowsNData { get; set; }

		bool AllowsMultiValueNData { get; set; }

		INDataQueryModelFilterMappingBuilder SetDefaultOperationName( string name );

		INDataQueryModelFilterMappingBuilder UnsetDefaultOperationName();

		INDataQueryModelFilterMappingBuilder SetAllowsMultiValue( bool value );

		INDataQueryModelFilterMappingBuilder EnableMultiValue();

		INDataQueryModelFilterMappingBuilder DisableMultiValue();

		INDataQueryModelFilterMappingBuilder SetAllowsNData( bool value );

		INDataQueryModelFilterMappingBuilder EnableNData();

		INDataQueryModelFilterMappingBuilder DisableNData();

		INDataQueryModelFilterMappingBuilder SetAllowsMultiValueNData( bool value );

		INDataQueryModelFilterMappingBuilder EnableMultiValueNData();

		INDataQueryModelFilterMappingBuilder DisableMultiValueNData();

	}

	internal class NDataQueryModelFilterMappingBuilder : INDataQueryModelFilterMappingBuilder {
		public NDataQueryModelFilterMappingBuilder( string queryKey, string filterName, Type valueType ) {
			// Null and empty keys are both rejected; whitespace-only strings pass.
			if( string.IsNullOrEmpty( queryKey ) ) {
				throw new ArgumentException( "Value can not be empty.", nameof( queryKey ) );
			}

			if( string.IsNullOrEmpty( filterName ) ) {
				throw new ArgumentException( "Value can not be empty.", nameof( filterName ) );
			}

			QueryKey = queryKey;
			FilterName = filterName;
			// The value type must be non-null; it is read-only and is part of the conflict check
			// in Map.
			ValueType = valueType ?? throw new ArgumentNullException( nameof( valueType ) );

			// Defaults to the Equal operation's name, so an instance that never gets another name
			// passes the factory's mandatory default-operation check.
			DefaultOperationName = QueryModelFilterOperations.Equal.Name;
		}

		public string QueryKey { get; }

		public string FilterName { get; }

		public Type ValueType { get; }

		public string DefaultOperationName { get; set; }

		public bool AllowsMultiValue { get; set; }

		public bool AllowsNData { get; set; }

		public bool AllowsMultiValueNData { get; set; }

		/// <summary>
		/// The Enable and Disable variants delegate to the matching Set method, so any change to
		/// how a flag is stored belongs there.
		/// </summary>
		public INDataQueryModelFilterMappingBuilder DisableMultiValue() {
			return SetAllowsMultiValue( false );
		}

		public INDataQueryModelFilterMappingBuilder DisableMultiValueNData() {
			return SetAllowsMultiValueNData( false );
		}

		public INDataQueryModelFilterMappingBuilder DisableNData() {
			return SetAllowsNData( false );
		}

		public INDataQueryModelFilterMappingBuilder EnableMultiValue() {
			return SetAllowsMultiValue( true );
		}

		public INDataQueryModelFilterMappingBuilder EnableMultiValueNData() {
			return SetAllowsMultiValueNData( true );
		}

		public INDataQueryModelFilterMappingBuilder EnableNData() {
			return SetAllowsNData( true );
		}

		public INDataQueryModelFilterMappingBuilder SetAllowsMultiValue( bool value ) {
			AllowsMultiValue = value;

			return this;
		}

		public INDataQueryModelFilterMappingBuilder SetAllowsMultiValueNData( bool value ) {
			AllowsMultiValueNData = value;

			return this;
		}

		public INDataQueryModelFilterMappingBuilder SetAllowsNData( bool value ) {
			AllowsNData = value;

			return this;
		}

		public INDataQueryModelFilterMappingBuilder SetDefaultOperationName( string name ) {
			DefaultOperationName = name;

			return this;
		}

		public INDataQueryModelFilterMappingBuilder UnsetDefaultOperationName() {
			// Sets null, which the factory rejects with InvalidOperationException when the model
			// is built, unless another name is set first.
			return this.SetDefaultOperationName( null );
		}
	}
}
