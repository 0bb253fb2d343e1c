/*
 * Contract for one translator from an NData operation to a MongoDB filter, where CanTranslate
 * reports whether Translate applies to the given context.
 */
using System.Diagnostics.CodeAnalysis;
using MongoDB.Driver;

namespace CyroRex.Data.MongoDB.NData
{
	public interface IMongoFilterDefinitionNDataOperationTranslator<TDocument>
	{
		bool CanTranslate(NDataOperationTranslationContext context);

		FilterDefinition<TDocument> Translate(NDataOperationTranslationContext context);
	}
}
