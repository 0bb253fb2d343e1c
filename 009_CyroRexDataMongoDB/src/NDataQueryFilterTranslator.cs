/*
 * Delegate that translates a model-typed query filter into a MongoDB filter on the DTO type.
 */
using System.Diagnostics.CodeAnalysis;
using MongoDB.Driver;
using CyroRex.NData;

namespace CyroRex.Data.MongoDB
{
	public delegate FilterDefinition<TDtoModel> NDataQueryFilterTranslator<TModel, TDtoModel>(IQueryFilter<TModel> filter)
		where TModel : class
		where TDtoModel : class;
}
