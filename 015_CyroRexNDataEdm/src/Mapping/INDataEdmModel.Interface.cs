/*
 * Read-only view of the built model: its filter definitions and lookup of one definition by filter
 * type.
 */
namespace CyroRex.NData.Edm.Mapping {
	using System;
	using System.Collections.Generic;


	public interface INDataEdmModel {

		IEnumerable<NDataEdmQueryFilterDefinition> Filters { get; }

		bool ContainsFilterDefinition( Type filterType );

		NDataEdmQueryFilterDefinition FindFilterDefinition( Type filterType );
	}
}
