/*
 * Turns a query filter written against the model type into a MongoDB filter over the stored
 * document type. The operation translators it uses are exposed for change.
 */
using System.Diagnostics.CodeAnalysis;
using MongoDB.Driver;
using CyroRex.NData;

namespace CyroRex.Data.MongoDB.NData
{
	public interface IMongoFilterDefinitionNDataTranslator<TDocument, TModel>
		where TDocument : class
		where TModel : class
	{
		IMongoFilterDefinitionNDataOperationTranslators<TDocument> Translators { get; }
		FilterDefinition<TDocument> Translate(IQueryFilter<TModel> filter);
	}
}
